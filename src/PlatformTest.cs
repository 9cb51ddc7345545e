/*
 * Developer test panel where each IMGUI button down the right edge calls one platform feature and
 * writes the outcome to the Unity log. Every Unity log message is also forwarded to DebugStreamer
 * through a callback registered in Awake. Asynchronous features report back through lambdas that
 * log their result. The screen capture runs as a coroutine that posts the image to the Graph API.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using PriveLio;
using PriveLio.Store;

public class PlatformTest : MonoBehaviour {


	public GameObject quad;
	// Use this for initialization
	void Awake () {
		// Registered in Awake, which runs before any Start, so messages logged during
		// Platform.Init in Start already reach logHandler.
		PriveLio.Diagnostics.Debugger.Application.RegisterLogCallback (logHandler, true);
		Debug.Log ("PlatformTest.Awake : " + Time.realtimeSinceStartup);
	}
	
	void Start () {
		Debug.Log ("PlatformTest.Start : " + Time.realtimeSinceStartup);
		Platform.Init ();
	}
	void Update () {
	}

	
	void logHandler( string logString, string stackTrace, LogType type ) {
		// Overwrites the message instead of appending to it: a Log-type message "hi" at time 12.5
		// becomes "12.5:Log] hi\n".
		DebugStreamer.message = Time.time + ":" + type + "] " + logString + "\n";
	}

	

	void OnGUI() {

		// A fixed 150-pixel-wide column flush with the right screen edge; the group clips any
		// buttons that fall past 800 pixels of height.
		GUI.BeginGroup(new Rect(Screen.width - 150, 0, 150, 800));

		if(GUILayout.Button("SystemAlert")) {
			Platform.SystemAlert("title", "msg", "ok","cancel", (bool ok)=>{
				Debug.Log("SystemAlert : " + ok);
			});
		}
		if(GUILayout.Button("Playtomic Load Variable")) {			
			PlaytomicCloud.LoadGameVariable("adinterstitial", (result)=>{
				if(result != null) {
					Debug.Log(result.GetType().FullName);
					Debug.Log(result.ToString());
				}
			});
		}
		if(GUILayout.Button("Playtomic Save")) {			
			PlaytomicCloud.SaveUserDataToCloud((bool success)=>{				
				Debug.Log("PlaytomicCloud.SaveUserDataToCloud : " + success);
			});
		}
		if(GUILayout.Button("Playtomic Load")) {			
			PlaytomicCloud.LoadUserDataFromCloud((bool success)=>{				
				Debug.Log("PlaytomicCloud.LoadUserDataFromCloud: " + success);
			});
		}

		if(GUILayout.Button("Leaderboard")) {
			Social.ShowLeaderboardUI();	
		}
		
		if(GUILayout.Button("Achievement")) {
			Social.ShowAchievementsUI();	
		}

		if(GUILayout.Button("KakaoAvail?")) {
			Debug.Log("KakaoAvail:" + SocialAPI.Kakao.IsAvailable());
		}
		if(GUILayout.Button("KakaoLink")) {
			SocialAPI.Kakao.SendURL ("http://www.example-studio.example", "Try This");
		}
		if(GUILayout.Button("KakaoApp")) {
			SocialAPI.Kakao.SendAppLink ("http://www.example-studio.example", "Try This");
		}

		if(GUILayout.Button("Flurry LogEvent")) {
			string eventName = "Test_Event";
			Dictionary<string,string> param = new Dictionary<string, string>();
			param.Add("param1","value1");
			param.Add("param2","value2");	
			FlurryHelper.logEvent(eventName,param);
			
			string eventName2 = "Test_Event_Timed";
			// A new dictionary is built so the second event does not also carry param1 and param2.
			param = new Dictionary<string, string>();
			param.Add("param3","value3");
			param.Add("param4","value4");	
			// Same call with an extra true argument, sent under the timed event name.
			FlurryHelper.logEvent(eventName2,param,true);
		}
		if(GUILayout.Button("Flurry LogError")) {
			FlurryHelper.logError("Flurry ErrorLog Test","this is a message");
			
		}

		if(GUILayout.Button("IsRich?")) {
			Debug.Log("UncleBill.IsRich? " + UncleBill.IsRich);
		}
		if(GUILayout.Button("Random Purchase")) {
			ShopItem[] shopItems = Context.UncleBill.shopItems;
			// Random.Range with int bounds excludes the upper bound, so with 3 items the index is
			// 0, 1 or 2; at least one shop item is needed.
			ShopItem item = shopItems[UnityEngine.Random.Range(0,shopItems.Length)];
			Debug.Log("UncleBill.AskForBuy Item : " + item.id);
			// The lambda captures item, so the result line names the same item that was requested.
			UncleBill.AskForBuy(item.GetPriceID(),item.consumable,(bool success)=>{
				Debug.Log("UncleBill.AskForBuy Item : " + item.id + "  Result:" + success);
			});
		}
		if(GUILayout.Button("Facebook Login")) {
			FB.Login("email",(response)=>{
				if (FB.IsLoggedIn) { // it is immediately updated after calling FB.Login
					Debug.Log(FB.UserId);
				} else {
					Debug.Log("User cancelled login");
				}	
			});
		}
		if(GUILayout.Button("Facebook Post Screen Capture")) {
			// Run as a coroutine because the capture has to wait for the frame to finish
			// rendering.
			StartCoroutine(TakeScreenshot());
		}
		
		if(GUILayout.Button("Facebook Like this game")) {
			PriveLio.SocialAPI.Boaster.FacebookLikePage("https://www.facebook.com/ExampleGamePage",(bool success)=>{
				Debug.Log("like result : " + success);
			});
		}

		GUI.EndGroup();
	}
	


	private IEnumerator TakeScreenshot()
	{   
		// ReadPixels copies from the current render target, so waiting here means the whole frame,
		// including this GUI, has already been drawn.
		yield return new WaitForEndOfFrame();

		var width = Screen.width;
		var height = Screen.height;
		var tex = new Texture2D(width, height, TextureFormat.RGB24, false);
		// Read screen contents into the texture
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		// Apply uploads the read pixels before encoding; the PNG bytes are sent as the multipart
		// field image to me/photos, and the response text goes to LogCallback.
		tex.Apply();
		byte[] screenshot = tex.EncodeToPNG();
		Destroy(tex);
		
		var wwwForm = new WWWForm();
		wwwForm.AddBinaryData("image", screenshot, "InteractiveConsole.png");
		FB.API("me/photos", Facebook.HttpMethod.POST, LogCallback, wwwForm);
		
	}

	void LogCallback(FBResult response)
	{
		Debug.Log(response.Text);
	}
}
