/*
 * Spawns the PowerUp's posePrefab under pose and grows pose from zero scale over
 * transitionSeconds. It then waits for Triggered and squashes pose flat while stretching its
 * height by up to 1.5x. Afterwards it waits 2 s when a child ParticleEmitter exists, then destroys
 * the object.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(PowerUp))]
public class PowerUpFX : MonoBehaviour
{
	public Transform pose;
	
	public float transitionSeconds = 1;
	
	public IEnumerator Start()
	{
		PowerUp powerUp = GetComponent(typeof(PowerUp)) as PowerUp;
		
		Transform inner = Object.Instantiate(powerUp.posePrefab, pose.position, pose.rotation) as Transform;
		inner.parent = pose;
		
		float t = 0, u;
		while(t < transitionSeconds) {
			u = t / transitionSeconds;
			pose.localScale = u * new Vector3(1, 1, 1);
			
			yield return null;
			t += Time.deltaTime;
		}
		
		while(!powerUp.Triggered) yield return null;
		
		t = 0;
		while(t < transitionSeconds) {
			u = t / transitionSeconds;
			pose.localScale = new Vector3(1 - u, 1 + 0.5f * u, 1 - u);
			
			yield return null;
			t += Time.deltaTime;
		}
		
		pose.localScale = Vector3.zero;
		
		ParticleEmitter emitter = GetComponentInChildren(typeof(ParticleEmitter)) as ParticleEmitter;
		if(emitter) yield return new WaitForSeconds(2f);
		
		Object.Destroy(gameObject);
	}
}
