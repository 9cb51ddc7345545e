// Stand-in for the engine's UI toolkit, as far as the level editor uses it: images and texts hold
// their values, toggles their state. RectTransform hands on to its object's transform. EventTrigger
// turns the engine's mouse messages on its object's collider into the pointer messages that the
// editor's cells and palette items take (OnPointerEnter, OnPointerExit, OnPointerClick).
namespace UnityEngine
{
	public class RectTransform : Component
	{
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public Vector3 localPosition { get { return transform.localPosition; } set { transform.localPosition = value; } }
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour { public Color color = Color.white; }
	public class Image : Graphic { public Sprite sprite; }
	public class Text : Graphic { public string text = ""; }
	public class Toggle : MonoBehaviour { public bool isOn; }
}

namespace UnityEngine.EventSystems
{
	public class EventTrigger : MonoBehaviour
	{
		void OnMouseEnter() { SendMessage("OnPointerEnter", null, SendMessageOptions.DontRequireReceiver); }
		void OnMouseExit() { SendMessage("OnPointerExit", null, SendMessageOptions.DontRequireReceiver); }
		void OnMouseUpAsButton() { SendMessage("OnPointerClick", null, SendMessageOptions.DontRequireReceiver); }
	}
}
