/*
 * A pooled board block. Awake ensures it has a PieceTracker and a BoxCollider, adding them if
 * missing. The BMRecycler overrides enable both on reuse and disable both on release.
 */
using UnityEngine;

public class Block : BMRecycler
{
	public bool isShinable;

	public GamePiece Owner { get; set; }
	public PieceTracker PT { get; private set; }
	public BoxCollider BC { get; private set; }

	private void Awake()
	{
		PT = GetComponent<PieceTracker>();
		if (PT == null) PT = gameObject.AddComponent<PieceTracker>();
		BC = GetComponent<BoxCollider>();
		if (BC == null) BC = gameObject.AddComponent<BoxCollider>();
	}

	public override void Reset()
	{
		base.Reset();

		if (PT != null) PT.enabled = true;
		if (BC != null) BC.enabled = true;
		var sr = GetComponent<SpriteRenderer>();
		// Shinable blocks reset to half-grey and all others to white, undoing any tint from the
		// previous use.
		if (sr != null) sr.color = isShinable ? new Color(0.5f, 0.5f, 0.5f, 1f) : Color.white;
		// Kills any tween still running on this transform so leftover motion cannot move the
		// reused block.
		Holoville.HOTween.HOTween.Kill(transform);
	}

	public override void Release()
	{
		base.Release();

		if (PT != null) PT.enabled = false;
		if (BC != null) BC.enabled = false;
		Holoville.HOTween.HOTween.Kill(transform);
	}
}
