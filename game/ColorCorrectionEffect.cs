/*
 * Passes an inspector-assigned ramp texture to the inherited material, then blits each rendered
 * camera frame through that material.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/Color Correction (Ramp)")]
[ExecuteInEditMode]
public class ColorCorrectionEffect : ImageEffectBase {
	public Texture textureRamp;
	
	// Called by camera to apply image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		material.SetTexture ("_RampTex", textureRamp);
		Graphics.Blit (source, destination, material);
	}
}
