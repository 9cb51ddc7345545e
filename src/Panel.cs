/*
 * Base for board panels. Awake caches the PanelTracker and BoxCollider, adding either one if
 * absent, then calls Init. Reset and Release switch both components on or off along with the
 * pooled base. UpdatePanel is an empty hook for subclasses.
 */
using UnityEngine;

public class Panel : BMRecycler
{
	#region Properties

	public PanelTracker PT { get; private set; }
	public BoxCollider BC { get; private set; }
	#endregion

	#region Cashing

	void Awake()
	{
		PT = GetComponent<PanelTracker>();
		if (PT == null)
		{
			PT = gameObject.AddComponent<PanelTracker>();
		}

		BC = GetComponent<BoxCollider>();
		if (BC == null)
		{
			BC = gameObject.AddComponent<BoxCollider>();
			// Only a collider added here gets the 10-unit z center; an existing one keeps its
			// settings.
			BC.center = new Vector3(0f, 0f, 10f);
		}

		// Runs after both components exist, so overrides can use PT and BC.
		Init();
	}

	protected virtual void Init() { }

	#endregion

	#region Update status

	public override void Reset()
	{
		base.Reset();
		if (PT != null) PT.enabled = true;
		if (BC != null) BC.enabled = true;
	}

	public override void Release()
	{
		base.Release();
		if (PT != null) PT.enabled = false;
		if (BC != null) BC.enabled = false;
	}

	public virtual void UpdatePanel(object _info)
	{
	}
	#endregion
}
