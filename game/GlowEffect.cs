using UnityEngine;

/// <summary>
/// Camera glow; CustomizationMgr and CameraQualityFX keep it enabled only in HD render mode.
/// </summary>
[AddComponentMenu("Image Effects/Glow")]
[ExecuteInEditMode]
public class GlowEffect : ImageEffectBase {
	// Called by camera to apply image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		Graphics.Blit (source, destination, material);
	}
}
