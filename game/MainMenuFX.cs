/*
 * Runs the main menu's camera and gladiator display. Start plays the menu music, builds a 1x1
 * overlay texture, dims the scene's lens flare and detaches the main camera. On a return visit it
 * snaps the camera to the dolly for the saved menu state; otherwise it plays the intro flourish
 * and waits for loading. It then loops forever, spawning an opponent model while DDGame reports
 * ReadyToShowOpponent. LateUpdate eases the camera toward whichever dolly SetDollyForState or
 * WalkIntoTheLight last chose, and DoLoadModel swaps gladiatorPose for a new model that keeps its
 * animation state.
 */
using UnityEngine;
using System.Collections;

public class MainMenuFX : MonoBehaviour
{
	public Animation gladiatorPose;
	public Transform dollyIntro;
	public Transform dollyTitle;
	public Transform dollyCustomization;
	public Transform dollyHidden;
	public Transform dollyLobby;
	public Transform dollyWalking;
	
	public float cameraEasing = 0.85f;
	
	public float walkingSpeed = 1.5f;
	public float walkingDuration = 4;
	/// <summary>
	/// In ComputeFadeTexture a rate r keeps the fade at zero until progress reaches 1 - 1/r. With
	/// 2.5, white starts at 60% of the walk, and with 5, black starts at 80% of toBlackDuration.
	/// </summary>
	public float fadeToWhiteRate = 2.5f;
	public int fadeToBlackRate = 5;
	public float toBlackDuration = 0.5f;
	
	public string blackGuardResourceName = "BlackGuardFX";
	public string femaleResourceName = "FemaleFX";
	public string maleResourceName = "MaleFX";
	
	public AudioClip mainMenuMusic;
	
	public Transform remoteRoot;
	public Transform discRoot;
	
	/// <summary>
	/// Stays true from the start of Start until the intro, or the restore of a saved state, has
	/// finished.
	/// </summary>
	[HideInInspector] public bool isPlayingIntro = false;
	private Transform dolly;
	private Transform cam;
	private LensFlare flare;
	private float flarePower;

	/// <summary>
	/// A value of -1 or 0 hides the overlay, because OnGUI draws only when this is above zero.
	/// ComputeFadeTexture is what raises it.
	/// </summary>
	private float fadeToWhite = -1f;
	private GUIStyle backgroundStyle;
	private Texture2D fadeTexture;
	
		
	public IEnumerator Start ()
	{
		this.isPlayingIntro = true;
		
		Jukebox.Inst.Play(mainMenuMusic);
		
		this.backgroundStyle = new GUIStyle();
		this.fadeTexture = new Texture2D(1, 1);
		this.backgroundStyle.normal.background = this.fadeTexture;

		// Requires a LensFlare in the scene. Its brightness is stored and zeroed so that
		// DoWalkIntoTheLight can ease it back up to the stored value.
		this.flare = FindObjectOfType(typeof(LensFlare)) as LensFlare;
		this.flarePower = this.flare.brightness;
		this.flare.brightness = 0;
		
		this.cam = Camera.main.transform;
		// Once detached, the camera is placed purely in world space by LateUpdate and the intro
		// code.
		this.cam.parent = null;
		
		this.dolly = this.dollyTitle;
		// HasPlayedIntro is only added by DoIntroFlourish. On later loads the camera jumps
		// straight to the saved state's dolly instead of easing there from the title dolly.
		if(DDGame.Inst && DDGame.Inst.Attribs.ContainsKey("HasPlayedIntro")) {
			this.SetDollyForState(DDGame.Inst.Attribs["MainMenuState"]);
			
			this.cam.position = this.dolly.position;
			this.cam.rotation = this.dolly.rotation;
			
			yield return RefreshModel();
		} else {
			// While the flourish runs, LateUpdate is already easing the camera from dollyIntro
			// toward dollyTitle, which was set just above.
			yield return StartCoroutine("DoIntroFlourish");
			
			if(CyteraMgr.Inst.IsInitBlocking) {
				BufferingUI.Show();
				while(CyteraMgr.Inst.IsInitBlocking) {
					yield return null;
				}
			}
			
			// Only a non-male selection reloads the model here; a male selection keeps the
			// gladiatorPose that is already in the scene.
			if(!CustomizationMgr.Inst.IsMale) {
				BufferingUI.Show();
				yield return RefreshModel();
			}

			BufferingUI.Hide();
		}
		
		this.isPlayingIntro = false;
		
		// Each pass shows one opponent for as long as ReadyToShowOpponent stays true, then removes
		// it and waits for the next one.
		while(true) {
			while(!DDGame.Inst.ReadyToShowOpponent) {
				yield return null;
			}
			
			AssetResource res = DDGame.Inst.AssetsFor(DDGame.Inst.RemoteActor);
			Animation anim = Object.Instantiate(res.AssetAsGameObject.animation, this.remoteRoot.position, this.remoteRoot.rotation) as Animation;
			
			// The copy is taken from the player's discRoot, which SetModel keeps attached to the
			// player's rig.
			Transform otherDisc = Object.Instantiate(this.discRoot) as Transform;

			GladiatorRig rig = anim.GetComponent(typeof(GladiatorRig)) as GladiatorRig;
			if(DDGame.Inst.RemoteActorIsGladiator) GladiatorFX.InitGlowColor(anim, DDGame.Inst.OpponentColor);
			otherDisc.parent = rig.discPortJoint;
			otherDisc.localPosition = Vector3.zero;
			otherDisc.localRotation = Quaternion.identity;
			
			Renderer discRend = otherDisc.GetComponentInChildren(typeof(Renderer)) as Renderer;
			// The material is copied so that setting the opponent's glow colour leaves the
			// player's disc material unchanged.
			discRend.sharedMaterial = new Material(discRend.sharedMaterial);
			discRend.sharedMaterial.SetColor("_GlowColor", rig.GlowColor);

			anim.Play(CutsceneFX.idleId);
			GladiatorFX gfx = anim.GetComponent(typeof(GladiatorFX)) as GladiatorFX;
			gfx.InitOpponentColor();
			
			while(DDGame.Inst.ReadyToShowOpponent) {
				yield return null;
			}
			
			// The disc copy goes with the gladiator object because it is parented under the rig;
			// its material copy is destroyed on its own.
			Object.Destroy(discRend.sharedMaterial);
			GameObject.Destroy(anim.gameObject);
		}
	}
	
	public void OnGUI()
	{
		if(this.fadeToWhite > 0f) {
			GUI.depth = 1000;
			GUI.Label(new Rect(-10, -10, Screen.width + 20, Screen.height + 20), this.fadeTexture, this.backgroundStyle);
		}
	}
	
	public void LateUpdate()
	{
		// LateUpdate runs after the walk coroutine has moved dollyWalking in the same frame, so
		// the camera follows the dolly's current pose.
		if(this.dolly) {
			this.cam.position = Ease.Towards(this.cam.position, this.dolly.position, this.cameraEasing);
			this.cam.rotation = Ease.Towards(this.cam.rotation, this.dolly.rotation, this.cameraEasing);
		}
	}
	
	/// <summary>
	/// Returns the Coroutine so that callers such as Start can yield until the model is loaded.
	/// </summary>
	public Coroutine RefreshModel()
	{
		return StartCoroutine("DoLoadModel");
	}

	public void SetDollyForState(string id)
	{
		id = MainMenuUI.ValidateMode(id);
		// Once WalkIntoTheLight has chosen dollyWalking, no menu state can move the camera again.
		// Ids that match no case, and the "opponent" id, leave the current dolly as it is.
		if(this.dolly != this.dollyWalking) {
			switch(id) {
				case "title":
					this.dolly = this.dollyTitle;
					break;
				case "genderColor":
					this.dolly = this.dollyCustomization;
					break;
				case "opponent":
					break;
				case "instructions":
					this.dolly = this.dollyHidden;
					break;
				case "instructions2":
					this.dolly = this.dollyHidden;
					break;
				case "mode":
					this.dolly = this.dollyHidden;
					break;
				case "otherUser":
					this.dolly = this.dollyLobby;
					break;
				case "controls":
					this.dolly = this.dollyHidden;
					break;
			}
		}
	}
	
	public void WalkIntoTheLight()
	{
		this.dolly = this.dollyWalking;
		StartCoroutine("DoWalkIntoTheLight");
	}
	
	public IEnumerator DoIntroFlourish()
	{
		Transform cam = Camera.main.transform;
		cam.position = this.dollyIntro.position;
		cam.rotation = this.dollyIntro.rotation;
		
		AnimationState animState = this.gladiatorPose["ButterflyDiscChargeAttack"];
		this.gladiatorPose.Play(animState.name);
		
		// Stops waiting when 0.95 s of the attack clip remain, so the 0.3 s crossfade to IdleReady
		// overlaps the end of the clip.
		while(animState.time < animState.length - 0.95f) {
			yield return null;
		}
		
		if(DDGame.Inst) {
			DDGame.Inst.Attribs.Add("HasPlayedIntro", "true");
		}
		
		this.gladiatorPose.CrossFade("IdleReady", 0.3f);
	}
	
	public IEnumerator DoWalkIntoTheLight()
	{
		// Stops any pending switch to IdleReady so it cannot interrupt the walk cycle.
		this.StopCoroutine("WaitThenIdle");
		float t = 0f;
		Transform r = this.gladiatorPose.transform;
		Quaternion forward = Quaternion.LookRotation(Vector3.forward);

		AnimationState s = null;
		string theClip = null;
		if(CustomizationMgr.Inst.IsFemale) {			
			this.gladiatorPose.CrossFade("femaleWalk");
			s = this.gladiatorPose["femaleWalk"];
			theClip = "femaleWalk";
		} else {		
			this.gladiatorPose.CrossFade("WalkFwd");
			s = this.gladiatorPose["WalkFwd"];
			theClip = "WalkFwd";
		}
		
		// The walk clip starts frozen. Inside the loop its speed eases toward 1 so the walk ramps
		// up.
		s.speed = 0;
		
		while(t < this.walkingDuration) {
			yield return null;
			t += Time.deltaTime;
			
			this.flare.brightness = Ease.Towards(this.flare.brightness, this.flarePower, 0.5f);
			r.rotation = Ease.Towards(r.rotation, forward, 0.9f);
			
			// The model advances walkingSpeed units per second. The dolly rises 0.1 and moves
			// forward 0.4 per second, so the camera trails behind and climbs.
			r.position += Time.deltaTime * this.walkingSpeed * Vector3.forward;
			this.dolly.position += Time.deltaTime * new Vector3(0, 0.1f, 0.4f);

			s.speed = Ease.Towards(s.speed, 1, 0.9f);
			
			// u runs from 0 to 1 across the walk and v stays 0, so the overlay whitens without
			// darkening.
			ComputeFadeTexture(t / this.walkingDuration, 0.0f);
		} 
		
		t = 0f;
		// With u held at 1 the overlay stays fully opaque while v darkens it from white to black.
		while(t < this.toBlackDuration) {
			yield return null;
			t += Time.deltaTime;
			ComputeFadeTexture(1.0f, t / this.toBlackDuration);
		} 
		
		DDGame.Inst.ReadyToPlay();
		
		yield return new WaitForSeconds(0.5f);
		
		BufferingUI.Show();
	}
	
	public IEnumerator DoLoadModel()
	{
		DDGame.Actor actor;
		// When more than one flag is set, BlackGuard takes priority over Female, and Female over
		// Male.
		if(CustomizationMgr.Inst.isBlackGuard) {
			actor = DDGame.Actor.BlackGuard;
		} else if(CustomizationMgr.Inst.IsFemale) {
			actor = DDGame.Actor.Female;
		} else {
			actor = DDGame.Actor.Male;
		} 
		
		AssetResource resource = DDGame.Inst.AssetsFor(actor);
		// The resource is retained before any wait. Its load is awaited only when it is not
		// already loaded, and the buffering UI is shown only during that wait.
		resource.Retain();
		if(!resource.IsLoaded) {
			BufferingUI.Show();
			yield return resource.PendingLoad;
			BufferingUI.Hide();
		}
		
		SetModel(resource.AssetAsGameObject);

		// CheckSelf is started only if it is not already enabled. InitClip has copied its time, so
		// a refresh during CheckSelf continues it rather than restarting it.
		if(!this.gladiatorPose["CheckSelf"].enabled) {
			this.gladiatorPose.CrossFade("CheckSelf");
		}
		
		StartCoroutine("WaitThenIdle");
	}
	
	public IEnumerator WaitThenIdle()
	{	
		float crossfadeTime = 0.5f;
		AnimationState s = this.gladiatorPose["CheckSelf"];
		// Waits for the rest of CheckSelf minus the crossfade, so IdleReady is fully blended in as
		// the clip ends. With a 3 s clip at time 1, the wait is 1.5 s; the wait never goes below
		// 0.
		yield return new WaitForSeconds(Mathf.Max(s.length - s.time - crossfadeTime, 0));
		this.gladiatorPose.CrossFade("IdleReady", crossfadeTime);
	}
	
	private void SetModel(GameObject prefab)
	{	
		// WaitThenIdle is stopped because it reads gladiatorPose, which is about to be destroyed.
		// The clip states are copied before the destroy because InitClip reads them from the old
		// model. discRoot is moved onto the new rig first, so it is not destroyed along with the
		// old model when it hangs under that model's rig.
		this.StopCoroutine("WaitThenIdle");
		Transform r = this.gladiatorPose.transform;
		Animation anim = Object.Instantiate(prefab.animation, r.position, r.rotation) as Animation;
		
		InitClip(anim, "IdleReady");
		InitClip(anim, "femaleWalk");
		InitClip(anim, "WalkFwd");	
		InitClip(anim, "CheckSelf");
		
		GladiatorRig rig = anim.GetComponent(typeof(GladiatorRig)) as GladiatorRig;
		
		discRoot.parent = rig.discPortJoint;
		discRoot.localPosition = Vector3.zero;
		discRoot.localRotation = Quaternion.identity;
		
		Object.Destroy(this.gladiatorPose.gameObject);
		this.gladiatorPose = anim;
	}

	/// <summary>
	/// Adds the old model's clip to the new model under the same name and copies its enabled flag,
	/// time and weight, so playback continues without a visible jump.
	/// </summary>
	private void InitClip(Animation newpose, string name)
	{	
		AnimationState currentAnim = this.gladiatorPose[name];
		newpose.AddClip(currentAnim.clip, name);
		
		AnimationState newAnim = newpose[name];
		newAnim.enabled = currentAnim.enabled;
		newAnim.time = currentAnim.time;
		newAnim.weight = currentAnim.weight;
	}
	
	private void ComputeFadeTexture(float u, float v)
	{
		// The overlay alpha is fadeToWhiteRate*u + 1 - fadeToWhiteRate, clamped to 0..1. With a
		// rate of 2.5 and u = 0.8, the alpha is 0.5.
		this.fadeToWhite = Mathf.Clamp01(this.fadeToWhiteRate * u + (1 - this.fadeToWhiteRate));
		// The grey level is 1 minus the same ramp on v. With a rate of 5 and v = 0.9, the ramp
		// gives 0.5, so the overlay is mid-grey.
		float col = 1f - Mathf.Clamp01(this.fadeToBlackRate * v + (1 - this.fadeToBlackRate));
		this.fadeTexture.SetPixel(0, 0, new Color(col, col, col, this.fadeToWhite));
		this.fadeTexture.Apply();
	}
}
