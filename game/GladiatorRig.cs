/*
 * Holds a gladiator model's joints, glowing renderers, icon and AI prefab, and on Start sends
 * OnRigReady with itself to the root object so loaders know the rig exists.
 */
using UnityEngine;

public class GladiatorRig : MonoBehaviour
{
	public Texture2D icon;

	public Transform hipJoint;
	public Transform discPortJoint;
	public Transform upperTorsoJoint;
	public Transform headJoint;
	public Transform neckJoint;
	public Transform handPropJoint;

	public Transform [] spineJoints;

	public Renderer [] glowingRenderers;

	public GladiatorAI aiPrefab;

	public Color GlowColor {
		// With no glowing renderers this falls back to white.
		get { return glowingRenderers.Length == 0 ? Color.white : glowingRenderers[0].sharedMaterial.GetColor("_GlowColor"); }
	}
	
	void Start()
	{
		//signal loaders of model completion
		transform.root.SendMessage("OnRigReady", this, SendMessageOptions.DontRequireReceiver);
	}
}
