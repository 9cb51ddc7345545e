// Stand-in for the 2D toolkit (tk2d): sprites and text meshes hold their values (nothing is drawn);
// tk2dUIItem is pressed and released through the mouse (its collider) or SimulateClick, and sends its
// events and its click message to its target as the toolkit does.
using System;
using UnityEngine;

public class tk2dSpriteDefinition { public string name; }

public class tk2dSpriteCollectionData : UnityEngine.Object
{
	public string[] spriteNames = new string[0];
	public tk2dSpriteDefinition[] spriteDefinitions { get { return Array.ConvertAll(spriteNames, n => new tk2dSpriteDefinition { name = n }); } }
	public int GetSpriteIdByName(string n)
	{
		int i = Array.IndexOf(spriteNames, n);
		if (i >= 0) return i;
		Array.Resize(ref spriteNames, spriteNames.Length + 1);
		spriteNames[spriteNames.Length - 1] = n;
		return spriteNames.Length - 1;
	}
}

public class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData collection;
	public string spriteName = "";
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public tk2dSpriteCollectionData Collection { get { return collection ?? (collection = new tk2dSpriteCollectionData()); } set { collection = value; } }
	public int spriteId
	{
		get { return Collection.GetSpriteIdByName(spriteName); }
		set { spriteName = value >= 0 && value < Collection.spriteNames.Length ? Collection.spriteNames[value] : spriteName; }
	}
	public void SetSprite(string name) { spriteName = name; }
	public void SetSprite(int id) { spriteId = id; }
	public void SetSprite(tk2dSpriteCollectionData c, string name) { collection = c; spriteName = name; }
	public void SetSprite(tk2dSpriteCollectionData c, int id) { collection = c; spriteId = id; }
	public Bounds GetBounds() { return new Bounds(Vector3.zero, scale); }
	public void ForceBuild() { }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(100, 100);
	public float borderLeft, borderRight, borderTop, borderBottom;
	public void SetBorder(float left, float bottom, float right, float top) { borderLeft = left; borderBottom = bottom; borderRight = right; borderTop = top; }
}

public class tk2dTextMesh : MonoBehaviour
{
	/// <summary>The text shown (the toolkit shows a new text by itself; Commit only hurries it).</summary>
	public string text = "";
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public int maxChars = 256;
	public void Commit() { }
	public void ForceBuild() { Commit(); }
}

public class tk2dUIBaseItemControl : MonoBehaviour
{
	public tk2dUIItem uiItem;
}

public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public bool isHoverEnabled;
	public string SendMessageOnDownMethodName = "", SendMessageOnUpMethodName = "", SendMessageOnClickMethodName = "", SendMessageOnReleaseMethodName = "";
	public bool isPressed { get; private set; }
	public event Action OnDown, OnUp, OnClick, OnRelease;
	public event Action<tk2dUIItem> OnDownUIItem, OnUpUIItem, OnClickUIItem, OnReleaseUIItem;

	void Send(string method)
	{
		if (sendMessageTarget != null && !string.IsNullOrEmpty(method))
			sendMessageTarget.SendMessage(method, this, SendMessageOptions.RequireReceiver);
	}

	public void Press()
	{
		isPressed = true;
		OnDown?.Invoke(); OnDownUIItem?.Invoke(this); Send(SendMessageOnDownMethodName);
	}
	public void Release(bool over)
	{
		if (!isPressed) return;
		isPressed = false;
		if (over) { OnUp?.Invoke(); OnUpUIItem?.Invoke(this); Send(SendMessageOnUpMethodName); }
		if (over) { OnClick?.Invoke(); OnClickUIItem?.Invoke(this); Send(SendMessageOnClickMethodName); }
		OnRelease?.Invoke(); OnReleaseUIItem?.Invoke(this); Send(SendMessageOnReleaseMethodName);
	}
	public void SimulateClick() { Press(); Release(true); }

	void OnMouseDown() { if (tk2dUIManager.Instance.InputEnabled && enabled) Press(); }
	void OnMouseUp() { if (isPressed && !tk2dUIManager.Instance.InputEnabled) isPressed = false; }
	void OnMouseUpAsButton() { if (tk2dUIManager.Instance.InputEnabled && enabled) Release(true); }
	void OnMouseExit() { if (isPressed) Release(false); }
}

public class tk2dUIManager
{
	public static readonly tk2dUIManager Instance = new tk2dUIManager();
	/// <summary>Whether the toolkit's items take the mouse.</summary>
	public bool InputEnabled = true;
}

public class tk2dUIToggleButton : tk2dUIBaseItemControl
{
	public GameObject onStateGO, offStateGO;
	public GameObject sendMessageTarget;
	public string SendMessageOnToggleMethodName = "";
	[SerializeField] bool isOn;
	public event Action<tk2dUIToggleButton> OnToggle;
	public bool IsOn
	{
		get { return isOn; }
		set
		{
			if (isOn == value) return;
			isOn = value;
			ShowState();
			OnToggle?.Invoke(this);
		}
	}
	void ShowState()
	{
		if (onStateGO != null) onStateGO.SetActive(isOn);
		if (offStateGO != null) offStateGO.SetActive(!isOn);
	}
	void OnEnable()
	{
		if (uiItem == null) uiItem = GetComponent<tk2dUIItem>();
		if (uiItem != null) uiItem.OnClick += Toggle;
		ShowState();
	}
	void OnDisable() { if (uiItem != null) uiItem.OnClick -= Toggle; }
	// A click toggles and sends the toggle message; setting IsOn by code sends none.
	void Toggle()
	{
		IsOn = !IsOn;
		if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnToggleMethodName))
			sendMessageTarget.SendMessage(SendMessageOnToggleMethodName, this, SendMessageOptions.RequireReceiver);
	}
}

/// <summary>A mask of the toolkit's UI: it keeps its size; Build does nothing that can be seen.</summary>
public class tk2dUIMask : MonoBehaviour
{
	public Vector2 size = new Vector2(1, 1);
	public void Build() { }
}

/// <summary>A vertical scrollable area of the toolkit's UI: Value (0 to 1) moves the content up (in the area's own space) by that share of
/// what does not fit; a drag that starts on its background item moves the content with the pointer.</summary>
public class tk2dUIScrollableArea : MonoBehaviour
{
	public float ContentLength, VisibleAreaLength = 9.6f;
	public GameObject contentContainer;
	public tk2dUIItem backgroundUIItem;
	float value;
	float dragFromY, dragFromValue;
	bool dragging;

	void OnEnable() { if (backgroundUIItem != null) backgroundUIItem.OnDown += BeginDrag; }
	void OnDisable() { if (backgroundUIItem != null) backgroundUIItem.OnDown -= BeginDrag; dragging = false; }
	float PointerY { get { return transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition)).y; } }
	void BeginDrag() { dragging = true; dragFromY = PointerY; dragFromValue = value; }
	void Update()
	{
		if (!dragging) return;
		if (!Input.GetMouseButton(0)) { dragging = false; return; }
		float range = ContentLength - VisibleAreaLength;
		if (range > 0f) Value = dragFromValue + (PointerY - dragFromY) / range;
	}
	public float Value
	{
		get { return value; }
		set
		{
			this.value = Mathf.Clamp01(value);
			if (contentContainer != null)
			{
				var p = contentContainer.transform.localPosition;
				p.y = this.value * Mathf.Max(0f, ContentLength - VisibleAreaLength);
				contentContainer.transform.localPosition = p;
			}
		}
	}
}

/// <summary>A sprite animator of the toolkit: it keeps the clip it plays; no frames are shown.</summary>
public class tk2dSpriteAnimator : MonoBehaviour
{
	public string CurrentClip { get; private set; }
	public bool Playing { get { return CurrentClip != null; } }
	public void Play() { CurrentClip = CurrentClip ?? ""; }
	public void Play(string clip) { CurrentClip = clip; }
	public void Stop() { CurrentClip = null; }
	public void StopAndResetFrame() { CurrentClip = null; }
}

/// <summary>A UI item's colour change on press: it holds the up and down colours.</summary>
public class tk2dUIColorUpDown : tk2dUIBaseItemControl
{
	public Color UpColor = Color.white, downColor = Color.gray;
}
