// Stand-in for the engine's built-in components and assets: Camera (orthographic), Renderer,
// colliders with Physics.Raycast and the OnMouse* messages, AudioSource, and blank assets
// (AudioClip, Sprite, Material, Texture, Font). Nothing is drawn or heard: they hold their values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string t) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string t) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string m) { } }

	public class AudioClip : Object { public float length = 1f; }
	public class Material : Object { public Color color = Color.white; public Texture mainTexture; }
	public class Texture : Object { public int width, height; }
	public enum TextureFormat { RGB24 }
	public class Texture2D : Texture
	{
		public Texture2D(int w, int h) { width = w; height = h; }
		public Texture2D(int w, int h, TextureFormat format, bool mipmap) : this(w, h) { }
		public Texture2D() { }
		// Nothing is rendered, so a capture reads no pixels and encodes to no image.
		public void ReadPixels(Rect source, int x, int y) { }
		public void Apply() { }
		public byte[] EncodeToPNG() { return new byte[0]; }
	}
	public class Sprite : Object { }
	public class Font : Object { }
	/// <summary>
	/// Unlike Unity, which returns null for a shader it cannot find, this stub returns a new shader
	/// carrying whatever name was asked for.
	/// </summary>
	public class Shader : Object { public static Shader Find(string n) { return new Shader { name = n }; } }

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material(), sharedMaterial;
		public int sortingOrder;
		public string sortingLayerName = "Default";
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
		/// <summary>
		/// Unity counts a renderer as visible only when some camera sees it. Here it only needs to
		/// be enabled and its object active in the hierarchy, wherever it lies.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX, flipY;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds
		{
			get { var s = Vector3.Scale(transform.lossyScale, size); return new Bounds(transform.TransformPoint(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Max(Math.Abs(s.z), 0.01f))); }
		}
	}
	/// <summary>
	/// Unity sizes a sphere's bounds from its radius. This stub gives it no bounds of its own, so
	/// its box is the transform's position and scale and radius is ignored.
	/// </summary>
	public class SphereCollider : Collider { public float radius = 0.5f; }

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}
	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	/// <summary>Rays along +Z (the orthographic camera's view) against the colliders' boxes; the mouse messages.</summary>
	public static class Physics
	{
		static Collider pressed, hovered;

		public static RaycastHit[] RaycastAll(Ray ray)
		{
			var hits = new List<RaycastHit>();
			foreach (var c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled) continue;
				var b = c.bounds;
				// Only the ray origin's x and y are tested against each enabled collider's box, so
				// the ray's direction is ignored. The results are sorted nearest first by the
				// box's front z, whereas Unity's RaycastAll returns hits in no set order.
				if (ray.origin.x >= b.min.x && ray.origin.x <= b.max.x && ray.origin.y >= b.min.y && ray.origin.y <= b.max.y)
					hits.Add(new RaycastHit { collider = c, point = new Vector3(ray.origin.x, ray.origin.y, b.min.z) });
			}
			return hits.OrderBy(h => h.point.z).ToArray();
		}
		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { return Raycast(ray, out hit, distance, -1); }
		/// <summary>
		/// Unity honours distance and layerMask, but this stub ignores both. The hit is whichever
		/// box has the lowest front z under the point.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			var hits = RaycastAll(ray);
			hit = hits.FirstOrDefault();
			return hits.Length > 0;
		}

		/// <summary>Sends OnMouseDown/Enter/Exit/Drag/Up/UpAsButton to the collider under the mouse.</summary>
		internal static void SendMouseEvents()
		{
			var cam = Camera.main;
			if (cam == null) return;
			Collider under = null;
			if (Raycast(cam.ScreenPointToRay(Input.mousePosition), out var hit)) under = hit.collider;
			// Unlike Unity, this stub never sends OnMouseOver each frame while the pointer stays
			// on a collider. Only enter and exit are sent, when the collider under the pointer
			// changes.
			if (under != hovered)
			{
				if (hovered) hovered.gameObject.SendMessage("OnMouseExit", null, SendMessageOptions.DontRequireReceiver);
				hovered = under;
				if (under) under.gameObject.SendMessage("OnMouseEnter", null, SendMessageOptions.DontRequireReceiver);
			}
			if (Input.GetMouseButtonDown(0) && under)
			{
				pressed = under;
				under.gameObject.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
			}
			else if (Input.GetMouseButton(0) && pressed)
				pressed.gameObject.SendMessage("OnMouseDrag", null, SendMessageOptions.DontRequireReceiver);
			if (Input.GetMouseButtonUp(0) && pressed)
			{
				var p = pressed; pressed = null;
				p.gameObject.SendMessage("OnMouseUp", null, SendMessageOptions.DontRequireReceiver);
				if (p == under) p.gameObject.SendMessage("OnMouseUpAsButton", null, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public enum CameraClearFlags { Skybox, SolidColor, Depth, Nothing }

	/// <summary>An orthographic camera looking along +Z; screen (0,0) is its bottom left.</summary>
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 4.8f, depth, nearClipPlane = 0.3f, farClipPlane = 1000f;
		public int cullingMask = -1;
		public Color backgroundColor;
		public CameraClearFlags clearFlags;
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public static Camera main
		{
			get
			{
				var all = FindObjectsOfType<Camera>().Where(c => c.enabled).ToList();
				// Unity returns null when no enabled camera is tagged MainCamera. This stub falls
				// back to the first enabled camera it finds.
				return all.FirstOrDefault(c => c.tag == "MainCamera") ?? all.FirstOrDefault();
			}
		}
		public static Camera[] allCameras { get { return FindObjectsOfType<Camera>(); } }
		float PixelsPerUnit { get { return Screen.height / (2f * orthographicSize); } }
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) / PixelsPerUnit, c.y + (p.y - Screen.height / 2f) / PixelsPerUnit, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			var c = transform.position;
			return new Vector3((w.x - c.x) * PixelsPerUnit + Screen.width / 2f, (w.y - c.y) * PixelsPerUnit + Screen.height / 2f, w.z - c.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) { return ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z)); }
		public Vector3 WorldToViewportPoint(Vector3 w) { var s = WorldToScreenPoint(w); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		/// <summary>
		/// In Unity an orthographic ray starts on the near clip plane. Here it starts at the
		/// camera's own z.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 p) { var w = ScreenToWorldPoint(p); return new Ray(new Vector3(w.x, w.y, transform.position.z), Vector3.forward); }
	}

	/// <summary>Editor drawing: nothing is drawn.</summary>
	public static class Gizmos
	{
		public static Color color;
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	/// <summary>A 3D text: it holds its text and colour.</summary>
	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class AudioListener : Behaviour { public static bool pause; public static float volume = 1f; }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute, playOnAwake;
		public float volume = 1f, pitch = 1f, time;
		bool playing;
		/// <summary>The clips started with PlayOneShot, newest last (what was heard).</summary>
		public readonly List<string> oneShots = new List<string>();
		/// <summary>
		/// No time passes for the source, so a clip started with Play reports playing until Stop or
		/// Pause. In Unity a non-looping clip stops reporting playing once it ends.
		/// </summary>
		public bool isPlaying { get { return playing && clip != null; } }
		public void Play() { playing = true; time = 0f; }
		public void Play(ulong delay) { Play(); }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
		public void PlayOneShot(AudioClip c) { PlayOneShot(c, 1f); }
		public void PlayOneShot(AudioClip c, float volumeScale) { if (c != null) oneShots.Add(c.name); }
	}
}

namespace UnityEngine
{
	/// <summary>A particle system: it holds its settings and whether it is playing; nothing is emitted.</summary>
	public class ParticleSystem : Component
	{
		public float duration = 1f, startLifetime = 1f;
		public bool loop;
		public Color startColor = Color.white;
		public bool isPlaying { get; private set; }
		/// <summary>The system's renderer, added with it.</summary>
		public new Renderer renderer { get { return GetComponent<Renderer>() ?? gameObject.AddComponent<Renderer>(); } }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
