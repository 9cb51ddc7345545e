using UnityEngine;

/*
 * The dashed outline around the cells of the board that are in play: it keeps the cells it bounds
 * (in board points, scaled by blockScale) and the rectangle they cover.
 */
public class DashBound : MonoBehaviour
{
	public float	blockScale = 1f;
	public Vector2	size;
	public Vector3	center;

	public void SetBlockPositions( Point[] points )
	{
		if( points.Length == 0 )
		{
			SetRect(new Rect(0f, 0f, 0f, 0f));
			return;
		}
		int minX = 8, minY = 8, maxX = 0, maxY = 0;
		foreach( Point pt in points )
		{
			minX = Mathf.Min(minX, pt.X); maxX = Mathf.Max(maxX, pt.X);
			minY = Mathf.Min(minY, pt.Y); maxY = Mathf.Max(maxY, pt.Y);
		}
		SetRect(new Rect((minX - 4.5f) * blockScale, (minY - 4.5f) * blockScale, (maxX - minX + 1) * blockScale, (maxY - minY + 1) * blockScale));
	}

	public void SetRect( Rect rect )
	{
		center	= rect.center;
		size	= new Vector2(rect.width, rect.height);
	}

	// Starts the dashes moving along the outline.
	public void AnimateTex()
	{
	}
}
