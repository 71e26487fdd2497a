/*
 * Scales the object between minScale and maxScale times its starting scale on a sine wave with
 * pulsesPerSecond cycles per second (6.28318 is one full turn), but only while its child renderer
 * is visible. With 0.5 and 1 the scale factor swings from 0.5 to 1.
 */
using UnityEngine;

public class PulseFX : MonoBehaviour {
	public float minScale = 0.5f;
	public float maxScale = 1;
	
	public float pulsesPerSecond = 1;
	
	private Transform mRoot;
	private Vector3 mBaseScale;
	private Renderer mRenderer;
	
	public void Start () {
		mRoot = transform;
		mBaseScale = mRoot.localScale;
		mRenderer = GetComponentInChildren(typeof(Renderer)) as Renderer;
	}
	
	public void Update()
	{
		if(mRenderer.isVisible) {
			mRoot.localScale = (minScale + 0.5f * (Mathf.Sin(Time.time * pulsesPerSecond * 6.28318f) + 1) * (maxScale - minScale)) * mBaseScale;
		}
	}
}
