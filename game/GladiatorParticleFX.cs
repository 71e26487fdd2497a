/*
 * Gladiator particle effect: Start caches the emitter, SetColor tints a per-instance copy of the
 * renderer material, and stun or smack events emit particles.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleRenderer))]
[RequireComponent(typeof(ParticleEmitter))]
[System.Serializable]
public class GladiatorParticleFX : MonoBehaviour {
	private ParticleEmitter emitter;
	
	public virtual void Start () {
		emitter = GetComponent(typeof(ParticleEmitter)) as ParticleEmitter;
	}
	
	public virtual void SetColor (Color c) {	
		var renderer = GetComponent(typeof(ParticleRenderer)) as ParticleRenderer;
		renderer.sharedMaterial = new Material(renderer.sharedMaterial);
		renderer.sharedMaterial.SetColor("_Color", c);
	}
	
	public virtual void OnGladiatorStunned (Gladiator g) {
		emitter.Emit();
	}
	
	public virtual void OnGladiatorSmacked (Gladiator g) {
		emitter.Emit();
	}
}
