/*
 * Loops an idle animation while enabled: the first sprite shows for 1.5 s, then the second for 0.2
 * s, repeating until the object is disabled or StopAnimationStardustIdle is called.
 */
using System.Collections;
using UnityEngine;

//======================================================================================================================
public class ColorIcing : MonoBehaviour
{
	private SpriteRenderer spriteRenderer;
	public Sprite[] sprites;

	#region Block
	private void OnEnable()
	{
		if (spriteRenderer == null) {
			spriteRenderer = GetComponent<SpriteRenderer>();
		}

		// The coroutine is started by name so that StopCoroutine with the same string can end it.
		// sprites needs at least two entries.
		StartCoroutine("CoAnimationIdle");
	}

	private void OnDisable()
	{
		StopCoroutine("CoAnimationIdle");
	}

	public void StopAnimationStardustIdle()
	{
		StopCoroutine("CoAnimationIdle");
	}

	IEnumerator CoAnimationIdle()
	{
		while (true) {
			spriteRenderer.sprite = sprites[0];
			yield return new WaitForSeconds(1.5f);
			spriteRenderer.sprite = sprites[1];
			yield return new WaitForSeconds(0.2f);
		}
	}
	#endregion
}
