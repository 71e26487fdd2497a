/*
 * Uploads a ramp texture and a ramp offset from the inspector to the inherited material, then
 * blits each rendered camera frame through it.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/Grayscale")]
[ExecuteInEditMode]
public class GrayscaleEffect : ImageEffectBase {
	public Texture textureRamp;
	public float rampOffset;
	
	// Called by camera to apply image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		material.SetTexture ("_RampTex", textureRamp);
		material.SetFloat ("_RampOffset", rampOffset);
		Graphics.Blit (source, destination, material);
	}
}
