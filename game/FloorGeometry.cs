/*
 * Maps clamped (u, v) onto a floor rectangle at y = 0 and draws it as a yellow gizmo.
 */
using UnityEngine;

public class FloorGeometry : MonoBehaviour
{
	public float xMin;
	public float zMin;
	public float xSize = 1;
	public float zSize = 1;
	
	public Vector3 PositionAt(float u, float v)
	{
		// u = 1.5 clamps to 1, giving xMin + xSize.
		return new Vector3(xMin + Mathf.Clamp01(u) * xSize, 0, zMin + Mathf.Clamp01(v) * zSize);
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.yellow;
		GizmoUtil.DrawRectY(new Rect(xMin, zMin, xSize, zSize));
	}
}
