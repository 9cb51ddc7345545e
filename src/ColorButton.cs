/*
 * Recolours a target object while a tk2dButton is held: the down colour on press and, on release,
 * either a fixed up colour or the colour the target had at Start. The target may carry any mix of
 * five colour-bearing components, and each one found is updated.
 */
using UnityEngine;

public class ColorButton : MonoBehaviour
{
	/// <summary>
	/// Pool for randomColor; one entry is drawn in Awake and again on every press.
	/// </summary>
	static Color[] colors = new Color[] { Color.red, Color.green, Color.blue, Color.cyan, Color.magenta, Color.yellow };

	public tk2dButton	button;
	public GameObject	targetObject;
	public bool 		randomColor = false;
	public Color		downColor = Color.white;	
	public bool			upColorOriginal = false;
	public Color		upColor = Color.white;
	
	tk2dSprite				sprite;
	tk2dSlicedSprite		slicedSprite;
	tk2dTextMesh 			textMesh;
	PlaneRoundSpotObject	planeRound;
	PlaneMeshObject	planeMesh;
	public		Color		originalColor = Color.white;
	
	void Awake()
	{
		button.ButtonDownEvent 	+= OnMsgButtonDown;
		button.ButtonUpEvent 	+= OnMsgButtonUp;
		
		sprite 			= targetObject.GetComponent<tk2dSprite>();
		slicedSprite 	= targetObject.GetComponent<tk2dSlicedSprite>();
		textMesh 		= targetObject.GetComponent<tk2dTextMesh>();
		planeRound 		= targetObject.GetComponent<PlaneRoundSpotObject>();
		planeMesh 		= targetObject.GetComponent<PlaneMeshObject>();

		if ( randomColor )
		{
			int colorIndex = Random.Range( 0, colors.Length );
			downColor = colors[ colorIndex ];
		}
	}
	
	void Start()
	{
		// Runs in Start, after Awake, so the colour read is the one the target starts with; call
		// it again if the target's colour is changed elsewhere.
		SetOriginalColor();
	}
	
	/// <summary>
	/// Each later check overwrites the earlier one, so with several components the last present in
	/// this order, up to planeMesh, wins.
	/// </summary>
	public void SetOriginalColor()
	{
		if( null != sprite )
		{
			originalColor = sprite.color;
		}
		
		if( null != slicedSprite )
		{
			originalColor = slicedSprite.color;
		}
		
		if( null != textMesh )
		{
			originalColor = textMesh.color;
		}
		
		if( null != planeRound )
		{
			originalColor = planeRound.color;
		}
		
		if( null != planeMesh )
		{
			originalColor = planeMesh.color;
		}
	}
	
	void OnMsgButtonDown( tk2dButton button )
	{
		if ( randomColor )
		{
			int colorIndex = Random.Range( 0, colors.Length );
			downColor = colors[ colorIndex ];
		}
		
		ChangeColor( downColor );
	}
	void OnMsgButtonUp( tk2dButton button )
	{
		if ( upColorOriginal )
		{
			ChangeColor( originalColor );
		}
		else
		{
			ChangeColor( upColor );
		}
	}
		
	void ChangeColor( Color tempColor )
	{
		if (null != sprite )
		{
			sprite.color = tempColor;
		}
		
		if ( null != slicedSprite )
		{
			slicedSprite.color = tempColor;
		}
		
		if ( null != textMesh )
		{
			textMesh.color = tempColor;
			// Commit rebuilds the text mesh so the new colour shows.
			textMesh.Commit();
		}
		
		if ( null != planeRound )
		{
			planeRound.color = tempColor;
		}
		
		if ( null != planeMesh )
		{
			planeMesh.color = tempColor;
		}
	}
}
