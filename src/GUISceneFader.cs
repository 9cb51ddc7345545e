/*
 * Provides a full-screen colour overlay for scene transitions, kept as a single instance that is
 * created on demand. FadeIn and FadeOut tween that instance's fadeColor toward a target alpha.
 * OnGUI paints a black texture tinted by fadeColor on top of the other GUI whenever its alpha is
 * above zero.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using PriveLio;

public class GUISceneFader : SingletonMonoBehaviour<GUISceneFader> {


	public Color fadeColor = new Color(0, 0, 0, 0.3f);
	
	// Use this for initialization
	void Start () {
		backgroundStyle = new GUIStyle();
		// The texture is black and GUI.color multiplies it, so only the alpha of fadeColor changes
		// what is drawn.
		backgroundStyle.normal.background = BMTool.CreateDummyTexture(32,32,Color.black);
	}

		/// <summary>
		/// Validates the instance.
		/// </summary>
		public static void ValidateInstance()
		{
		    if (GUISceneFader.Instance == null)
		    {
		        GameObjectExt.CreateTemporaryGameObjectWithComponent<GUISceneFader>();
		    }
		}

	/// <summary>
	/// Fades the in.
	/// </summary>
	/// <param name='sec'>
	/// Sec.
	/// </param>
	public static void FadeIn(float sec) {
		ValidateInstance();
		// The tween finds the field by the string fadeColor, so renaming that field breaks both
		// fades; FadeIn ends at alpha 0, which stops the drawing.
		HOTween.To(GUISceneFader.Instance, sec,new TweenParms().Prop("fadeColor", new Color(0, 0, 0, 0)));
	}
	/// <summary>
	/// Fades the out.
	/// </summary>
	/// <param name='sec'>
	/// Sec.
	/// </param>
	public static void FadeOut(float sec, float alpha) {
		ValidateInstance();
		HOTween.To(GUISceneFader.Instance, sec,new TweenParms().Prop("fadeColor", new Color(0,0,0,alpha)));
	}

	GUIStyle backgroundStyle;
	void OnGUI()
	{
		if(fadeColor.a > 0) {
			GUI.color = fadeColor;
			// A lower depth draws above the GUI of scripts with higher depth values.
			GUI.depth = -1000;
	        // Starting at -10 with the size enlarged by 10 still reaches the right and bottom
	        // edges while overshooting the top-left corner.
	        GUI.Label(new Rect(-10, -10, Screen.width+10, Screen.height+10), (Texture)null,backgroundStyle);
		}
	}
}
