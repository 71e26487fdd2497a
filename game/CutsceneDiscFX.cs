/*
 * Copies the first child renderer's material before setting its _GlowColor to the rig's glow
 * colour, so other users of the original material are unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public class CutsceneDiscFX : MonoBehaviour
{
	public CutsceneDiscFX() {}

	public virtual void SetColorFrom(GladiatorRig rig)
	{
		var discRenderer = GetComponentInChildren(typeof(Renderer)) as Renderer;
		discRenderer.sharedMaterial = new Material(discRenderer.sharedMaterial);
		discRenderer.sharedMaterial.SetColor("_GlowColor", rig.GlowColor);
	}
	
	public virtual void Main() {}
}
