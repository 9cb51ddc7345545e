using UnityEngine;

/*
 * The path the character walks on a map: control points joined by quadratic curves (each point
 * between two others bends the path). GetPointByDistance gives the point that far along the path.
 */
public class BezierSpline : MonoBehaviour
{
	public Vector3[]	points = new Vector3[0];

	Vector3 At( float t )
	{
		if( points.Length == 0 ) return transform.position;
		if( points.Length < 3 ) return transform.TransformPoint(Vector3.Lerp(points[0], points[points.Length - 1], t));
		int segments = (points.Length - 1) / 2;
		float s = Mathf.Clamp01(t) * segments;
		int i = Mathf.Min((int)s, segments - 1);
		float u = s - i;
		Vector3 a = points[2 * i], b = points[2 * i + 1], c = points[2 * i + 2];
		return transform.TransformPoint(a * (1 - u) * (1 - u) + b * 2 * u * (1 - u) + c * u * u);
	}

	public Vector3 GetPointByDistance( float distance )
	{
		const int STEPS = 200;
		Vector3 prev = At(0f);
		for( int i = 1 ; i <= STEPS ; i++ )
		{
			Vector3 next = At((float)i / STEPS);
			float d = Vector3.Distance(prev, next);
			if( distance <= d ) return Vector3.Lerp(prev, next, d <= 0 ? 1 : distance / d);
			distance -= d;
			prev = next;
		}
		return prev;
	}
}
