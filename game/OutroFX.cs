/*
 * Plays the outro. The screen starts covered, and the reverse actor (or a male fallback when there
 * is no DDGame) is spawned under reverseRoot with a coloured disc and plays a celebration clip
 * chosen by gender. The screen then fades in, waits, fades to white, then to black, and returns to
 * the main menu. Flares and the announcement run as separate coroutines, and Update lets a space
 * key press or mouse click skip straight to the menu.
 */
using UnityEngine;
using System.Collections;

public class OutroFX : MonoBehaviour
{
	public GameObject malePrefabFallback;
	public CutsceneDiscFX discPrefab;
	
	public Animation transitionAnimation;
	public float transitionDelta;
	
	public Transform reverseRoot;
	public Transform flareRoot;
	
	public float flareStartTimeIn = 3;
	public float flareEndTimeIn = 5;
	
	public float flareStartTimeOut = 8;
	public float flareEndTimeOut = 10;
	
	public float fadeInTime = 1;
	public float fadeOutTime = 1;
	
	public bool doFlourish = true;
	
	public AnimationFX announcement;
	public float announcementDelay;
	
	public AnimationClip celebrationClip;
	public AnimationClip celebrationClipFemale;
	
	/// <summary>
	/// Set to -1 after the fade-in, which makes OnGUI stop drawing the overlay.
	/// </summary>
	private float fadeAlpha = 1f;
	private GUIStyle backgroundStyle;
	private Texture2D fadeTexture;
	/// <summary>
	/// Starts at 0, so the first overlay is opaque black. It is set to 1 before the fade-out for
	/// white, then ramped back to 0 for black.
	/// </summary>
	private float fadeCol;
	
	public void Update()
	{
		if(DDGame.Inst) {
			if(Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0)) {
				if(DDGame.Inst) {
					DDGame.Inst.ReturnToMainMenu(DDGame.ReturnPoint.Mode);
				}
			}
		}
	}
	
	public IEnumerator Start ()
	{
		this.backgroundStyle = new GUIStyle();
		this.fadeTexture = new Texture2D(1, 1);
		this.backgroundStyle.normal.background = this.fadeTexture;
		
		ComputeFadeTexture(1);
		
		if(this.flareRoot) StartCoroutine(DoFlares());
		if(this.announcement) StartCoroutine(DoAnnouncement());
		
		GameObject go = null;
		if(!DDGame.Inst) {
			go = Object.Instantiate(this.malePrefabFallback, this.reverseRoot.position, this.reverseRoot.rotation) as GameObject;
			go.transform.parent = this.reverseRoot;
		} else {
			go = Object.Instantiate(DDGame.Inst.AssetsFor(DDGame.Inst.reverseActor).AssetAsGameObject as GameObject, this.reverseRoot.position, this.reverseRoot.rotation) as GameObject;
			go.transform.parent = this.reverseRoot;
		}

		AttachDiscTo(go);
		
		yield return null;
		
		go.animation.AddClip(this.celebrationClip, "celebration");
		go.animation.AddClip(this.celebrationClipFemale, "celebrationFemale");
		
		if(CustomizationMgr.Inst.IsFemale) go.animation.Play("celebrationFemale");
		else go.animation.Play("celebration");
		
		float elapsed = 0f;
		while(elapsed < this.fadeInTime) {
			yield return null;
			elapsed += Time.deltaTime;
			ComputeFadeTexture(1 - elapsed / this.fadeInTime);
		}
		
		this.fadeAlpha = -1f;
		
		// The fade-in, this wait and the white fade-out together last the transition clip's length
		// minus transitionDelta. With a 12 s clip, 1 s fades and a delta of 0.5, the wait is 9.5
		// s.
		yield return new WaitForSeconds(this.transitionAnimation.clip.length - fadeInTime - fadeOutTime - transitionDelta);
		
		fadeCol = 1;

		elapsed = 0f;
		while(elapsed < this.fadeOutTime) {
			yield return null;
			elapsed += Time.deltaTime;
			ComputeFadeTexture(elapsed / this.fadeOutTime);
		}
		
		elapsed = 0f;
		while(elapsed < this.fadeOutTime) {
			yield return null;
			elapsed += Time.deltaTime;
			
			fadeCol = 1 - (elapsed / this.fadeOutTime);
			ComputeFadeTexture(1f);
		}
		
		if(DDGame.Inst) DDGame.Inst.ReturnToMainMenu(DDGame.ReturnPoint.Mode);
	}
	
	public void AttachDiscTo(GameObject rigObject)
	{
		GladiatorRig rig = rigObject.GetComponent(typeof(GladiatorRig)) as GladiatorRig;
		CutsceneDiscFX disc = Object.Instantiate(this.discPrefab, rig.discPortJoint.position, rig.discPortJoint.rotation) as CutsceneDiscFX;
		disc.transform.parent = rig.discPortJoint;
		disc.SetColorFrom(rig);
	}
	
	public IEnumerator DoAnnouncement()
	{
		yield return new WaitForSeconds(this.announcementDelay);
		Object.Instantiate(this.announcement);
	}
	
	public IEnumerator DoFlares()
	{
		Component[] flares = this.flareRoot.GetComponentsInChildren(typeof(LensFlare));
		// If there are no flares under flareRoot, nothing happens.
		if(flares.Length == 0) yield break;
		
		LensFlare flare = flares[0] as LensFlare;
		// The first flare's brightness becomes the target brightness for every flare.
		float maxBrightness = flare.brightness;
		foreach(LensFlare f in flares) f.brightness = 0;
		
		yield return new WaitForSeconds(this.flareStartTimeIn);
		
		// Brightness rises linearly from 0 to the target between flareStartTimeIn and
		// flareEndTimeIn. With 3 and 5, it is half the target one second into the ramp.
		float dt = this.flareEndTimeIn - this.flareStartTimeIn;
		float norm = 1f / dt;
		
		float t = 0;
		while(t < dt) {
			foreach(LensFlare f in flares) {
				f.brightness = maxBrightness * norm * t;
			}
			
			yield return null;
			t += Time.deltaTime;
		}
		
		// Sets the exact target, because the loop stops at its last sampled value below it.
		foreach(LensFlare f in flares) f.brightness = maxBrightness;
	}
	
	public void OnGUI()
	{
		if(this.fadeAlpha > 0f) {
			GUI.depth = 1000;
			GUI.Label(new Rect(-10, -10, Screen.width + 20, Screen.height + 20), this.fadeTexture, this.backgroundStyle);
		}
	}
	
	private void ComputeFadeTexture(float u)
	{
		this.fadeAlpha = Mathf.Clamp01(u);
		this.fadeTexture.SetPixel(0, 0, new Color(fadeCol, fadeCol, fadeCol, this.fadeAlpha));
		this.fadeTexture.Apply();
	}
}
