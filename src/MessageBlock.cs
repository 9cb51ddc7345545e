/*
 * Parents a message block to a camera, fades its plane to fadeTarget, spins the circle, and scales
 * the plane, circle and text to the camera's visible extents. Hide fades the plane out and
 * deactivates the object once the fade ends.
 */
using UnityEngine;
using PriveLio;
using PriveLio.Diagnostics;
using Holoville.HOTween.Core;

public class MessageBlock : MonoBehaviour {

	public GameObject circle ;
	public GameObject message ;
	public GameObject plane ;
	
	public float fadeTarget = 0.5f ;
	
	public string Text {
		get{ return message.GetComponent<TextMesh>().text ; }
		set{ message.GetComponent<TextMesh>().text = value ; }
	}

	public void Show( Camera cam ) {
				
		transform.parent = cam.transform ;

		plane.FadeIn( 0.3f, fadeTarget ) ;
		
		circle.Round( 28, 60, false ) ;
		
		// Centered one unit in front of the camera; a tk2d camera with a bottom-left origin moves
		// the center to the middle of its screen extents.
		transform.localPosition = new Vector3( 0, 0, 1 ) ;
		
		UpdateScale( cam ) ;
		
		tk2dCamera tkcam = cam.GetComponent<tk2dCamera>() ;
		if( tkcam!=null ) {
			tk2dCameraSettings settings = tkcam.InheritConfig==null ? tkcam.CameraSettings : tkcam.InheritConfig.CameraSettings ;
			if( settings.orthographicOrigin==tk2dCameraSettings.OrthographicOrigin.BottomLeft ) {
				Rect screenExtents = tkcam.ScreenExtents ;
				transform.localPosition = new Vector3( screenExtents.x + screenExtents.width*0.5f, screenExtents.y + screenExtents.height*0.5f, 1 ) ;
			}
		}
	}
	
	public void Hide() {
		
		plane.FadeOut( 0.3f, false, ()=>{
			gameObject.SetActive(false);
		});
		
	}
	
	public void SetPlaneColor( Color color ) {
		plane.renderer.material.color = color;
	}
	
	void UpdateScale( Camera cam ) {
		Debugger.Assert( cam!=null ) ;
		
		Vector3 cameraScale = GetCameraScale( cam ) ;
		
		// Text size and its gap below the circle scale with the visible width.
		circle.transform.localScale = Vector3.one*cameraScale.x;
		message.transform.localScale = Vector3.one*(cameraScale.x*0.022500057f);
		message.transform.localPosition = new Vector3( 0, -0.15f*cameraScale.x, 1 ) ;
		

		plane.transform.localScale = cameraScale ;
	}
	
	Vector3 GetCameraScale( Camera cam ) {
		tk2dCamera tkcam = cam.GetComponent<tk2dCamera>() ;
		if( tkcam!=null ) {
			return new Vector3( tkcam.ScreenExtents.width, tkcam.ScreenExtents.height, 1 ) ;
		}
		else {
			// Orthographic fallback, where for example a size of 5 and an aspect of 1.6 give a
			// width of 16 and a height of 10.
			float height = cam.orthographicSize*2 ;
			return new Vector3( height*cam.aspect, height, 1 ) ;
		}
	}
}
