/*
 * Panel with a dispenser handle that turns one full circle on Spin. A spin that is still running
 * blocks a new one, and Reset puts the handle back at its rest angle.
 */
using UnityEngine;

//======================================================================================================================
public class Creator : Panel
{
	public GameObject handle;
	
	#region Creator
	public void Spin()
	{
		if (handle == null) {
			return;
		}

		// The tween is tagged with this instance's ID below, so a spin still running on this
		// object makes a second call return.
		if (Holoville.HOTween.HOTween.IsTweening(GetInstanceID())) {
			return; // 스핀 모션 2번 하지 않도록 방지
		}

		BMSoundHelper.Play("dispenser_release", false, 1.0f);
		Holoville.HOTween.TweenParms parms = new Holoville.HOTween.TweenParms();
		// Beyond360 lets the 360-degree z target make a full turn instead of resolving to no
		// rotation.
		parms.Prop("localRotation", new Holoville.HOTween.Plugins.PlugQuaternion(new Vector3(0, 0, 360), Holoville.HOTween.EaseType.EaseInOutQuint).Beyond360()).IntId(GetInstanceID());
		Holoville.HOTween.HOTween.To(handle.transform, 0.5f, parms);
	}

	public override void Reset()
	{
		base.Reset();

		if (handle != null) {
			handle.transform.localRotation = Quaternion.identity;
		}
	}
	#endregion
}
