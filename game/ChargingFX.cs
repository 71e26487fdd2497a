/*
 * Shows a flat ground reticle under the gladiator while charging, whose filled sweep grows with
 * charge. Start builds a seven-vertex fan mesh once; Update moves its outer points along a square
 * around the centre so the fan's edge reaches the charge angle; LateUpdate keeps it at the
 * gladiator's position, just above the ground and unrotated.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class ChargingFX : MonoBehaviour
{
	public float radius;
	
	public ChargingFX()
	{
		radius = 1.0f;
	}
	
	private Gladiator gladiator;
	private MeshFilter filter;
	private MeshRenderer meshRenderer;
	private Mesh mesh;
	private Vector3[] verts;
	private Vector2[] uvs;
	private Transform root;
	
	public virtual void Start()
	{
		root = transform;
		gladiator = (Gladiator) root.root.GetComponent(typeof(Gladiator));
		mesh = new Mesh();
		meshRenderer = (GetComponent(typeof(MeshRenderer)) as MeshRenderer);
		filter = (GetComponent(typeof(MeshFilter)) as MeshFilter);
		verts = new Vector3[7];
		uvs = new Vector2[7];
		mesh.name = "ChargingReticle";
		mesh.vertices = new Vector3[]{Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero};
		mesh.uv = uvs;
		mesh.normals = new Vector3[]{Vector3.up, Vector3.up, Vector3.up, Vector3.up, Vector3.up, Vector3.up, Vector3.up};
		// Five triangles fan around vertex 0; points not yet reached sit on the last reached one,
		// giving empty triangles.
		mesh.triangles = new int[]{0,1,2,0,2,3,0,3,4,0,4,5,0,5,6};
		filter.sharedMesh = mesh;
		meshRenderer.enabled = false;
	}
	
	public virtual void Update()
	{
		meshRenderer.enabled = gladiator.IsCharging;

		if (gladiator.IsCharging)
		{
			// 2xPI radians total from 0.0 to 1.0. Map into that range.
			var radians = gladiator.Charge * 2 * Mathf.PI;
			
			float cosVal = Mathf.Cos(radians);
			float sinVal = Mathf.Sin(radians);
				
			// Each branch picks the square side the charge ray hits, fills the corners before it,
			// and puts the last point where the ray meets that side; charge 0.1 gives about 0.63
			// radians, so point 2 is (1, 0.73).
			if (radians < Mathf.PI/4)
			{
				uvs[0] = new Vector2(0,0);
				uvs[1] = new Vector2(1,0);
				uvs[2] = new Vector2(1, sinVal/cosVal);
				uvs[3] = uvs[2];
				uvs[4] = uvs[2];
				uvs[5] = uvs[2];
				uvs[6] = uvs[2];
			}
			else if (radians < 3*Mathf.PI/4)
			{
				uvs[0] = new Vector2(0,0);
				uvs[1] = new Vector2(1,0);
				uvs[2] = new Vector2(1, 1);
				uvs[3] = new Vector2(cosVal/sinVal, 1);
				uvs[4] = uvs[3];
				uvs[5] = uvs[3];
				uvs[6] = uvs[3];
			}
			else if (radians < 5*Mathf.PI/4)
			{
				uvs[0] = new Vector2(0,0);
				uvs[1] = new Vector2(1,0);
				uvs[2] = new Vector2(1, 1);
				uvs[3] = new Vector2(-1, 1);
				uvs[4] = new Vector2(-1, -sinVal/cosVal);
				uvs[5] = uvs[4];
				uvs[6] = uvs[4];
			}
			else if (radians < 7*Mathf.PI/4)
			{
				uvs[0] = new Vector2(0,0);
				uvs[1] = new Vector2(1,0);
				uvs[2] = new Vector2(1, 1);
				uvs[3] = new Vector2(-1, 1);
				uvs[4] = new Vector2(-1, -1);
				uvs[5] = new Vector2(-cosVal/sinVal, -1);
				uvs[6] = uvs[5];
			}
			else
			{
				uvs[0] = new Vector2(0,0);
				uvs[1] = new Vector2(1,0);
				uvs[2] = new Vector2(1, 1);
				uvs[3] = new Vector2(-1, 1);
				uvs[4] = new Vector2(-1, -1);
				uvs[5] = new Vector2(1, -1);
				uvs[6] = new Vector2(1, sinVal/cosVal);
			}
			
			// Vertices take the square coordinates scaled by radius in x and z, then uvs map from
			// -1..1 to 0..1, so (1, 0.73) becomes vertex (radius, 0, 0.73 radius) and uv (1,
			// 0.86).
			for (int i = 0; i < 7; i++)
			{
				verts[i].x = radius * uvs[i].x;
				verts[i].z = radius * uvs[i].y;
				
				//uvs get normalized last
				uvs[i].x = 0.5f * (uvs[i].x + 1);
				uvs[i].y = 0.5f * (uvs[i].y + 1);
			}
			
			mesh.vertices = verts;
			mesh.uv = uvs;
		}
	}
	
	public virtual void LateUpdate()
	{
		root.position = gladiator.Root.position;
		
		//nudge the reticle up a bit, away from the ground
		Vector3 position = root.position;
		// Height is set to a fixed 0.05 whatever the gladiator's height.
		position.y = 0.05f;
		root.position = position;
		//make sure we're parallel to the ground
		root.rotation = Quaternion.identity;
	}
	
	public virtual void Main() {}
}
