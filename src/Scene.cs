/*
 * Keeps every screen in static lists that one persistent Scene object owns: at most one current
 * scene, reused scenes by name, overlays, popups (oldest first) and queued popups. Each opening
 * goes through Open, which loads the prefab, offsets it in depth, finds its handler and lets it
 * exchange data before any enter call. ChangeTo empties popups, the queue and overlays before
 * swapping scenes, so popups never outlive their scene. Closing a popup runs its callback and only
 * then shows the next queued popup once none are open. Lock stops both tk2d input and the back
 * key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/*
 * Opens the screens by name. A scene, popup or overlay is the prefab of that name under Resources;
 * its handler (IGameScene, IPopupWnd or IUIOverlay on the prefab's root) is told when it opens and
 * closes. Popups stack in front of the scene and give their result to the opener's callback; queued
 * popups wait until no popup is open. A scene once loaded stays, hidden while another is shown, and
 * is entered again with what it kept. The back key goes to the top popup, else to the scene, as
 * OnEscape.
 */
public class Scene : MonoBehaviour
{
	/// <summary>
	/// What is known of an open screen; queued popups use only name, param and callback until
	/// shown.
	/// </summary>
	class Screen
	{
		public string			name;
		public GameObject		root;
		public MonoBehaviour	handler;
		public object			param;
		public Action<object>	callback;
	}

	// Overlays and popups stand in front of everything the scene shows (its board lies at -30).
	const float	OVERLAY_DEPTH	= -50f;
	const float	POPUP_DEPTH		= -100f;
	const float	POPUP_RELEASE	= 2f;

	static Scene						instance;
	static Screen						current;
	static readonly Dictionary<string, Screen>	scenes	= new Dictionary<string, Screen>();
	static readonly List<Screen>		overlays	= new List<Screen>();
	static readonly List<Screen>		popups		= new List<Screen>();
	static readonly Queue<Screen>		queued		= new Queue<Screen>();
	static bool							locked;

	public static bool IsLocked { get { return locked; } }

	public static Camera SceneCamera
	{
		get
		{
			// The first camera under the current scene's root; with none open or none found, the
			// main camera.
			Camera cam = current == null ? null : current.root.GetComponentInChildren<Camera>();
			return cam != null ? cam : Camera.main;
		}
	}

	/// <summary>
	/// On the first call it clears what the static lists may still hold and creates a persistent
	/// object, so Update keeps hearing the back key across engine scene loads.
	/// </summary>
	static void Ensure()
	{
		if( instance != null )
			return;
		// A new start of the engine leaves nothing open.
		current = null;
		scenes.Clear();
		overlays.Clear();
		popups.Clear();
		queued.Clear();
		Unlock();
		var go = new GameObject("Scene");
		DontDestroyOnLoad(go);
		instance = go.AddComponent<Scene>();
	}

	static Screen Open( string name, object param, Action<object> callback, float depth )
	{
		Ensure();
		var prefab = Resources.Load(name) as GameObject;
		if( prefab == null )
		{
			Debug.LogError("Scene : no prefab " + name);
			return null;
		}
		var root = (GameObject)Instantiate(prefab);
		root.name = name;
		// The depth is added to the prefab's own position: the first popup sits at -100, the
		// second at -200, each in front of the one below.
		root.transform.localPosition += new Vector3(0, 0, depth);
		var screen = new Screen { name = name, root = root, param = param, callback = callback };
		foreach( var mb in root.GetComponents<MonoBehaviour>() )
		{
			// The first behaviour on the root that is an IHandlerBase becomes the handler;
			// children are not searched.
			if( mb is IHandlerBase ) { screen.handler = mb; break; }
		}
		if( screen.handler is IHandlerBase handler )
			handler.DoDataExchange();
		return screen;
	}

	public static void ChangeTo( string name )
	{
		ChangeTo(name, null);
	}

	public static void ChangeTo( string name, object param )
	{
		Ensure();
		// Checked before anything closes, so an unknown name leaves the open screens as they are.
		if( Resources.Load(name) == null )
		{
			Debug.LogError("Scene : no prefab " + name);
			return;
		}
		while( popups.Count > 0 )
			CloseTop(popups[popups.Count - 1], null, false);
		queued.Clear();
		while( overlays.Count > 0 )
			CloseOverlay(overlays[0].name);
		if( current != null )
		{
			(current.handler as IGameScene)?.OnLeaveScene();
			current.root.SetActive(false);
		}
		// A kept scene whose root has been destroyed is loaded again; when loading fails, null is
		// stored under the name and there is no current scene.
		if( scenes.TryGetValue(name, out current) && current.root != null )
			current.root.SetActive(true);
		else
			current = scenes[name] = Open(name, param, null, 0f);
		if( current != null )
			(current.handler as IGameScene)?.OnEnterScene(param);
	}

	public static string CurrentSceneName()
	{
		return current == null ? null : current.name;
	}

	public static MonoBehaviour CurrentScene()
	{
		return current == null ? null : current.handler;
	}

	public static void ShowPopup( string name )
	{
		ShowPopup(name, null, null);
	}

	public static void ShowPopup( string name, object param )
	{
		ShowPopup(name, param, null);
	}

	public static void ShowPopup( string name, object param, Action<object> callback )
	{
		// Uses the count before adding, so the new popup goes one step in front of the top.
		var popup = Open(name, param, callback, POPUP_DEPTH * (popups.Count + 1));
		if( popup == null )
			return;
		popups.Add(popup);
		(popup.handler as IPopupWnd)?.OnEnterPopup(param);
		// Sent to every behaviour on the root, after the handler has entered.
		popup.root.SendMessage("OnDidEnterPopup", null, SendMessageOptions.DontRequireReceiver);
	}

	public static void QueuePopup( string name )
	{
		QueuePopup(name, null, null);
	}

	public static void QueuePopup( string name, object param )
	{
		QueuePopup(name, param, null);
	}

	public static void QueuePopup( string name, object param, Action<object> callback )
	{
		// Queued only while a popup is open; with none, it opens at once.
		if( popups.Count == 0 )
			ShowPopup(name, param, callback);
		else
			queued.Enqueue(new Screen { name = name, param = param, callback = callback });
	}

	public static void ClosePopup( string name )
	{
		ClosePopup(name, null);
	}

	public static void ClosePopup( string name, object result )
	{
		// The most recently opened popup of that name, which need not be the top one.
		Screen popup = popups.FindLast(p => p.name == name);
		if( popup == null )
		{
			Debug.LogWarning("Scene.ClosePopup : " + name + " is not open.");
			return;
		}
		CloseTop(popup, result, true);
	}

	static void CloseTop( Screen popup, object result, bool notify )
	{
		popups.Remove(popup);
		(popup.handler as IPopupWnd)?.OnLeavePopup();
		// A closed popup is hidden at once and released once its closing has played out.
		popup.root.SetActive(false);
		Destroy(popup.root, POPUP_RELEASE);
		if( notify && popup.callback != null )
			popup.callback(result);
		// A queued popup appears only once the last open popup has closed, one per close.
		if( notify && popups.Count == 0 && queued.Count > 0 )
		{
			var next = queued.Dequeue();
			ShowPopup(next.name, next.param, next.callback);
		}
	}

	public static bool IsPopupOpen()
	{
		return popups.Count > 0;
	}

	public static bool IsPopupOpen( string name )
	{
		return popups.Exists(p => p.name == name);
	}

	public static void ShowOverlay( string name )
	{
		ShowOverlay(name, null);
	}

	public static void ShowOverlay( string name, object param )
	{
		// An overlay the scene holds (its tutorial) is shown in place; any other is loaded.
		Transform inScene = current == null ? null : current.root.transform.Find(name);
		var overlay = inScene == null ? Open(name, param, null, OVERLAY_DEPTH) : new Screen { name = name, root = inScene.gameObject, handler = inScene.GetComponent<IUIOverlay>() as MonoBehaviour };
		if( inScene != null )
			inScene.gameObject.SetActive(true);
		if( overlay == null )
			return;
		overlays.Add(overlay);
		(overlay.handler as IUIOverlay)?.OnEnterUIOveray(param);
	}

	public static void CloseOverlay( string name )
	{
		Screen overlay = overlays.Find(o => o.name == name);
		if( overlay == null )
			return;
		overlays.Remove(overlay);
		(overlay.handler as IUIOverlay)?.OnLeaveUIOveray();
		// An overlay held by the scene is only hidden so it can be shown again; a loaded one is
		// destroyed.
		if( current != null && overlay.root.transform.IsChildOf(current.root.transform) )
			overlay.root.SetActive(false);
		else
			DestroyImmediate(overlay.root);
	}

	public static void Lock()
	{
		Lock(false, null);
	}

	public static void Lock( bool showIndicator )
	{
		Lock(showIndicator, null);
	}

	public static void Lock( bool showIndicator, string message )
	{
		locked = true;
		tk2dUIManager.Instance.InputEnabled = false;
		if( showIndicator )
			Debug.Log("Scene.Lock : " + message);
	}

	public static void Unlock()
	{
		locked = false;
		tk2dUIManager.Instance.InputEnabled = true;
	}

	// Sends the message to the open screen whose handler is a T.
	public static void SendMessage<T>( string method ) where T : MonoBehaviour
	{
		SendMessage<T>(method, null, SendMessageOptions.DontRequireReceiver);
	}

	public static void SendMessage<T>( string method, object arg ) where T : MonoBehaviour
	{
		SendMessage<T>(method, arg, SendMessageOptions.DontRequireReceiver);
	}

	public static void SendMessage<T>( string method, object arg, SendMessageOptions options ) where T : MonoBehaviour
	{
		// Popups in opening order, then overlays, then the scene: the first screen holding a T,
		// inactive ones included, is the only one that receives the message.
		var screens = new List<Screen>(popups);
		screens.AddRange(overlays);
		if( current != null )
			screens.Add(current);
		foreach( var screen in screens )
		{
			T target = screen.root.GetComponentInChildren<T>(true);
			if( target != null )
			{
				target.SendMessage(method, arg, options);
				return;
			}
		}
		if( options == SendMessageOptions.RequireReceiver )
			Debug.LogWarning("Scene.SendMessage : no open " + typeof(T).Name + " for " + method);
	}

	public static Camera FindCameraForObject( GameObject go )
	{
		// Prefers a camera above the object, then any under its root, then the scene camera.
		Camera cam = go.GetComponentInParent<Camera>();
		if( cam == null )
			cam = go.transform.root.GetComponentInChildren<Camera>();
		return cam != null ? cam : SceneCamera;
	}

	public static Bounds GetRenderBound( GameObject go )
	{
		// Starts as an empty box at the object's position, so that point stays inside even with no
		// renderers.
		var bounds = new Bounds(go.transform.position, Vector3.zero);
		foreach( var r in go.GetComponentsInChildren<Renderer>() )
			bounds.Encapsulate(r.bounds);
		return bounds;
	}

	void Update()
	{
		if( !Input.GetKeyDown(KeyCode.Escape) || locked )
			return;
		// Overlays never receive the back key; with no scene and no popup it is ignored.
		Screen target = popups.Count > 0 ? popups[popups.Count - 1] : current;
		if( target != null )
			target.root.SendMessage("OnEscape", null, SendMessageOptions.DontRequireReceiver);
	}
}
