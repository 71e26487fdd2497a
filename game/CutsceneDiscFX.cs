using System;
using UnityEngine;

[Serializable]
public class CutsceneDiscFX : MonoBehaviour
{
	public CutsceneDiscFX() {}

	public virtual void SetColorFrom(GladiatorRig rig)
	{
		var materialComponent = GetComponentInChildren(typeof(Renderer)) as Renderer;
		// Copy the material first, so the tint doesn't reach other renderers sharing it.
		materialComponent.sharedMaterial = new Material(materialComponent.sharedMaterial);
		materialComponent.sharedMaterial.SetColor("_GlowColor", rig.GlowColor);
	}
	
	public virtual void Main() {}
}
