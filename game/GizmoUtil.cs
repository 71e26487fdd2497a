using UnityEngine;

public static class GizmoUtil
{
	/// <summary>
	/// Outlines the rect on the ground plane y = 0: its x runs along world X and its y along world Z.
	/// </summary>
	public static void DrawRectY(Rect r)
	{
		Vector3 a = new Vector3(r.xMin, 0, r.yMin);
		Vector3 b = new Vector3(r.xMax, 0, r.yMin);
		Vector3 c = new Vector3(r.xMax, 0, r.yMax);
		Vector3 d = new Vector3(r.xMin, 0, r.yMax);
		Gizmos.DrawLine(a, b);
		Gizmos.DrawLine(b, c);
		Gizmos.DrawLine(c, d);
		Gizmos.DrawLine(d, a);
	}
}
