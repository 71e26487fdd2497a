using UnityEngine;

/// <summary>
/// Small geometry helpers. Line and Circle meet in the XY plane (screen space, z ignored).
/// </summary>
public static class Geom
{
	public struct Line
	{
		public Vector3 p;
		public Vector3 d;

		public Line(Vector3 from, Vector3 to)
		{
			p = from;
			d = to - from;
		}

		/// <summary>
		/// t 0 gives from and t 1 gives to.
		/// </summary>
		public Vector3 Compute(float t)
		{
			return p + d * t;
		}
	}

	public struct Circle
	{
		public float r;
		public Vector3 p;

		public Circle(float radius, Vector3 centre)
		{
			r = radius;
			p = centre;
		}
	}

	/// <summary>
	/// The horizontal direction of v (y dropped) at unit length, or zero when v is vertical.
	/// </summary>
	public static Vector3 NormXZ(this Vector3 v)
	{
		return new Vector3(v.x, 0, v.z).normalized;
	}

	/// <summary>
	/// Returns how many points the line and circle share (0, 1 or 2) and their line parameters for
	/// Compute, t1 &lt;= t2; both are 0 when there are none.
	/// </summary>
	public static int Intersection(Line line, Circle circle, out float t1, out float t2)
	{
		float fx = line.p.x - circle.p.x;
		float fy = line.p.y - circle.p.y;
		float a = line.d.x * line.d.x + line.d.y * line.d.y;
		float b = 2 * (fx * line.d.x + fy * line.d.y);
		float c = fx * fx + fy * fy - circle.r * circle.r;
		float disc = b * b - 4 * a * c;
		t1 = t2 = 0;
		if (a == 0 || disc < 0)
			return 0;
		float root = Mathf.Sqrt(disc);
		t1 = (-b - root) / (2 * a);
		t2 = (-b + root) / (2 * a);
		return disc == 0 ? 1 : 2;
	}
}
