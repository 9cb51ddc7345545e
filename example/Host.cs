using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/*
 * The host does the engine's part and nothing else: it sets the engine's folders, creates the first
 * scene's object (Director), ticks the player loop and turns commands into input, one a line:
 *   tick SECONDS | click X Y | drag X1 Y1 X2 Y2 [right] | wheel X Y AMOUNT [KEY...] | send PATH METHOD [ARG] | key escape | screen | quit
 * Points are world points; Application.Quit ends it.
 */
public class Host
{
	const float FRAME = 1f / 30f;

	public Host( string dataPath, string prefsPath )
	{
		Application.dataPath = dataPath;
		Application.persistentDataPath = prefsPath;
		PlayerLoop.Reset();
		new GameObject("Director").AddComponent<Director>();
		PlayerLoop.Frame(FRAME);
	}

	public bool Quit { get { return Application.isQuitting; } }

	static float F( string s ) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static Vector3 ScreenPoint( float x, float y )
	{
		Camera cam = Camera.main;
		var world = new Vector3(x, y, 0);
		return cam != null ? cam.WorldToScreenPoint(world) : world * 100f + new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
	}

	void Mouse( float x, float y, bool held, int button = 0 )
	{
		Input.SetMouse(ScreenPoint(x, y), button, held);
		PlayerLoop.Frame(FRAME);
	}

	public string Run( string line )
	{
		string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if( w.Length == 0 )
			return "";
		switch( w[0] )
		{
		case "tick":
			PlayerLoop.Tick(F(w[1]));
			return "time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture);
		case "click":
			Mouse(F(w[1]), F(w[2]), true);
			Mouse(F(w[1]), F(w[2]), false);
			return "clicked";
		case "drag":
		{
			// A step a frame, half a unit at the most; "right" holds the right button.
			int button = w.Length > 5 && w[5] == "right" ? 1 : 0;
			int steps = Math.Max(4, (int)Math.Ceiling(new Vector2(F(w[3]) - F(w[1]), F(w[4]) - F(w[2])).magnitude / 0.5f));
			Mouse(F(w[1]), F(w[2]), true, button);
			for( int i = 1 ; i <= steps ; i++ )
				Mouse(F(w[1]) + (F(w[3]) - F(w[1])) * i / steps, F(w[2]) + (F(w[4]) - F(w[2])) * i / steps, true, button);
			Mouse(F(w[3]), F(w[4]), false, button);
			return "dragged";
		}
		case "wheel":
			// The wheel turned by AMOUNT over a point, with the named keys held.
			foreach( string key in w.Skip(4) ) Input.heldKeys.Add((KeyCode)Enum.Parse(typeof(KeyCode), key));
			Mouse(F(w[1]), F(w[2]), false);
			Input.scrollWheel = F(w[3]);
			PlayerLoop.Frame(FRAME);
			Input.heldKeys.Clear();
			return "wheel " + w[3];
		case "send":
			return Send(w[1], w[2], w.Length > 3 ? w[3] : null);
		case "key":
			Input.PressKey(KeyCode.Escape);
			PlayerLoop.Frame(FRAME);
			return "key " + w[1];
		case "screen":
			return ScreenText();
		case "quit":
			Application.Quit();
			return "quit";
		}
		return "unknown command " + w[0];
	}

	string Send( string path, string method, string arg )
	{
		GameObject go = GameObject.Find(path);
		if( go == null )
			return "no object " + path;
		var item = go.GetComponent<tk2dUIItem>();
		GameObject target = item != null && item.sendMessageTarget != null ? item.sendMessageTarget : go;
		object value = item;
		int i; float f;
		if( arg != null )
			value = int.TryParse(arg, out i) ? i : float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : (object)arg;
		target.SendMessage(method, value, SendMessageOptions.RequireReceiver);
		PlayerLoop.Frame(FRAME);
		return "sent " + method + " to " + target.name;
	}

	static string PathOf( Transform t )
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	// The active objects that show something: path, world position, sprite name, text.
	public static string ScreenText()
	{
		var sb = new StringBuilder();
		foreach( var root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null) )
		{
			foreach( var t in root.GetComponentsInChildren<Transform>() )
			{
				var sprite = t.GetComponent<tk2dBaseSprite>();
				var text = t.GetComponent<tk2dTextMesh>();
				var renderer = t.GetComponent<SpriteRenderer>();
				var image = t.GetComponent<UnityEngine.UI.Image>();
				var label = t.GetComponent<UnityEngine.UI.Text>();
				if( sprite == null && text == null && (renderer == null || renderer.sprite == null) && (image == null || image.sprite == null) && label == null )
					continue;
				var p = t.position;
				sb.AppendFormat(CultureInfo.InvariantCulture, "{0} ({1:0.##}, {2:0.##})", PathOf(t), p.x, p.y);
				if( sprite != null ) sb.Append(" sprite=" + sprite.spriteName);
				if( renderer != null && renderer.sprite != null ) sb.Append(" sprite=" + renderer.sprite.name);
				if( text != null ) sb.Append(" text=\"" + text.text + "\"");
				if( image != null && image.sprite != null ) sb.Append(" image=" + image.sprite.name);
				if( label != null ) sb.Append(" text=\"" + label.text + "\"");
				sb.AppendLine();
			}
		}
		return sb.ToString().TrimEnd();
	}
}
