/*
 * Fills one icon-and-count cell, formatting the count through format; for example, "{0}" and 5
 * give "5".
 */
using UnityEngine;

public class WeekendQuestItem : MonoBehaviour
{
	public tk2dBaseSprite icon;
	public tk2dTextMesh text;

	public void Reset(string spriteName, int count, string format, Vector3 scale)
	{
		icon.spriteName = spriteName;
		icon.scale = scale;
		
		text.text = string.Format(format, count);
		text.Commit();
	}
}
