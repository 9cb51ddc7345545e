/*
 * Tweens a plate's local rotation over half a second to a z angle of 90 degrees, or -90 for
 * PLATE_CLOCKWISE.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using PriveLio.Diagnostics;

public class Plate : BMRecycler
{
	public void RotatePanel(ConveyorPanel.Info info)
	{
		Debugger.Assert(info != null, "Plate.RotatePanel : info is null");

		float angle = 90.0f;
		if (info.ImageType == ConveyorPanel.IMAGE_TYPE.PLATE_CLOCKWISE) angle *= -1.0f;
		// Finishing any running tween first stops two rotations from fighting over the transform.
		HOTween.Complete(transform);
		// The false argument makes the angle a fixed target rather than an added turn.
		TweenParms ani_parms = new TweenParms().Prop("localRotation", new PlugQuaternion(new Vector3(0.0f, 0.0f, angle), EaseType.Linear, false));
		HOTween.To(transform, 0.5f, ani_parms);
	}
}
