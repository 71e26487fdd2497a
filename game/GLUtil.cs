using UnityEngine;

public static class GLUtil
{
	static Material cLineMaterial;

	/// <summary>
	/// Sets an unlit vertex-coloured material for GL lines; it is made once and kept out of the
	/// scene.
	/// </summary>
	public static void UseLineMaterial()
	{
		if (!cLineMaterial)
		{
			cLineMaterial = new Material(Shader.Find("Particles/Alpha Blended"));
			cLineMaterial.hideFlags = HideFlags.HideAndDontSave;
		}
		cLineMaterial.SetPass(0);
	}
}
