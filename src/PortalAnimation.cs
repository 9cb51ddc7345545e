/*
 * Spins the icon 180 degrees per second, reversed when isReverse is set.
 */
using UnityEngine;

public class PortalAnimation : MonoBehaviour 
{

	public bool isReverse;
	public Transform icon;

	void Update()
	{
		icon.Rotate((isReverse ? Vector3.back : Vector3.forward) * 180 * Time.deltaTime);
	}
}
