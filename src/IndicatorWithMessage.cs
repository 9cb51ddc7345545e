/*
 * Builds, on first use, a single screen-space overlay canvas that dims the whole screen and shows
 * a centered white message while the native activity indicator spins. Show and Hide create the
 * host object when needed. Adding the component runs Awake, which builds the panel and text
 * children before Show sets the text. Hide stops the spinner and deactivates the host.
 */
using UnityEngine;
using UnityEngine.UI;
using PriveLio.Diagnostics ;

public class IndicatorWithMessage : MonoBehaviour {

	/// <summary>
	/// Set only by Initialize, so Show and Hide always share one overlay.
	/// </summary>
	static IndicatorWithMessage instance;
	Text message;

	public string Text {
		get { return message.text; }
		set {
			Debugger.Assert( message!=null, "IndicatorWithMessage.Text : Message is null." );
			message.text = value;
		}
	}
	
	void Awake() {
		// Skips the build if the text child already exists.
		if( message!=null ) return;
		
		GameObject pannelObject = new GameObject("Panel");
		RectTransform panel = pannelObject.AddComponent<RectTransform>();
		panel.SetParent(GetComponent<RectTransform>(), false);
		panel.pivot = Vector2.one*0.5f;
		panel.anchorMin = Vector2.zero;
		// Anchors stretched to the parent with zero offsets make the panel fill the overlay, and
		// alpha 0.8 dims whatever lies behind it.
		panel.anchorMax = Vector2.one;
		panel.offsetMin = Vector2.zero;
		panel.offsetMax	= Vector2.zero;
		pannelObject.AddComponent<CanvasRenderer>();
		Image image = pannelObject.AddComponent<Image>();
		image.color = new Color(0, 0, 0, 0.8f);
		
		GameObject textObject = new GameObject("Text");
		RectTransform parentRect = textObject.AddComponent<RectTransform>();
		parentRect.SetParent(panel, false);
		parentRect.pivot = Vector2.one * 0.5f;
		// The text spans the panel's full width, anchored at its vertical middle.
		parentRect.anchorMin = new Vector2(0, 0.5f);
		parentRect.anchorMax = new Vector2(1, 0.5f);
		
		textObject.AddComponent<CanvasRenderer>();
		message = textObject.AddComponent<Text>();
		message.font = Resources.Load("SystemFont") as Font;
		message.alignment = TextAnchor.MiddleCenter;
		message.resizeTextForBestFit = true;
		message.resizeTextMaxSize = 30;
		message.color = Color.white;
		
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
	}
		
	public static void Show( string message ) {
		if( instance==null ) Initialize();
		instance.gameObject.SetActive(true);
		// Awake has already built message when the component was added, so the assert in the
		// setter holds.
		instance.Text = message ;
		Handheld.StartActivityIndicator() ;
	}
	
	public static void Hide() {
		if( instance==null ) Initialize();
		Handheld.StopActivityIndicator() ;
		instance.gameObject.SetActive(false);
	}

	static void Initialize() {
		if( instance!=null ) return;
	
		GameObject targetGO = new GameObject("__IndicatorWithMessage__");
		RectTransform rect = targetGO.AddComponent<RectTransform>();
		
		Canvas canvas = targetGO.AddComponent<Canvas>();
		canvas.renderMode = RenderMode.ScreenSpaceOverlay ;

		instance = targetGO.AddComponent<IndicatorWithMessage>();
	}

}
