using UnityEngine;

/*
 * The live GameManager and the scaling of pieces and panels to one board cell.
 */
public static class JMFUtils
{
	public static GameManager GM;

	// How much a piece or panel object is scaled to fill one cell of the board.
	public static float GetScaleRatio( GameObject go )
	{
		return GM != null ? GM.Size : 1f;
	}

	public static void autoScale( GameObject go )
	{
		go.transform.localScale = Vector3.one * GetScaleRatio(go);
	}

	// As autoScale, leaving a margin around the object.
	public static void autoScalePadded( GameObject go )
	{
		go.transform.localScale = Vector3.one * GetScaleRatio(go) * 0.9f;
	}
}
