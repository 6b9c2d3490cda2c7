using UnityEngine;

/// <summary>
/// A path of cubic Bezier curves in the object's own space: control points 0..3 make the first
/// curve, 3..6 the next, and so on. The map keeps one on every level node, running from the node
/// to the next one, and moves the level marker along it.
/// </summary>
public class BezierSpline : MonoBehaviour
{
	[SerializeField]
	private Vector3[] points = { Vector3.zero, new Vector3(1f, 0f, 0f), new Vector3(2f, 0f, 0f), new Vector3(3f, 0f, 0f) };

	public Vector3 GetControlPoint(int index)
	{
		return points[index];
	}

	public void SetControlPoint(int index, Vector3 point)
	{
		points[index] = point;
	}

	/// <summary>
	/// The world position at t (0 = the start, 1 = the end) of the whole path.
	/// </summary>
	public Vector3 GetPoint(float t)
	{
		int curveCount = (points.Length - 1) / 3;
		int i;
		if (t >= 1f)
		{
			t = 1f;
			i = points.Length - 4;
		}
		else
		{
			t = Mathf.Clamp01(t) * curveCount;
			i = (int)t;
			t -= i;
			i *= 3;
		}
		return transform.TransformPoint(Bezier.GetPoint(points[i], points[i + 1], points[i + 2], points[i + 3], t));
	}
}

/// <summary>
/// The cubic Bezier curve through p0 and p3, pulled by p1 and p2.
/// </summary>
public static class Bezier
{
	public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
	{
		t = Mathf.Clamp01(t);
		float oneMinusT = 1f - t;
		return oneMinusT * oneMinusT * oneMinusT * p0 +
			3f * oneMinusT * oneMinusT * t * p1 +
			3f * oneMinusT * t * t * p2 +
			t * t * t * p3;
	}
}
