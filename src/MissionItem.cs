/*
 * Holds the inspector references for one mission list entry.
 */
using UnityEngine;

public class MissionItem : MonoBehaviour
{
	public GameObject check;
	public tk2dSprite icon;
	public TextMesh missionText;
	public tk2dTextMesh missionFailText;
}
