using System;
using UnityEngine;

[Serializable]
public class CameraQualityFX : MonoBehaviour
{
	// disable the camera glow effect if the setting is set to Normal
	public virtual void Start()
	{
		// Only the Normal render mode turns glow off; other modes leave the GlowEffect as it is.
		if (CustomizationMgr.Inst.renderMode == CustomizationMgr.RenderMode.Normal)
			((Behaviour) GetComponent(typeof(GlowEffect))).enabled = false;
	}
	
	public virtual void Main() {}
}
