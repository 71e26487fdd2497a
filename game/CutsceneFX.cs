/*
 * Plays an intro cutscene between two gladiator rigs and then loads the "DiscArena" scene. Start
 * is the main coroutine: it builds a black full-screen fade texture, starts the flare and
 * final-match coroutines, and spawns one rig under each root, each with a disc. It then plays
 * idle, fades in, and optionally plays a flourish while the camera follows the forward rig. OnGUI
 * draws the fade while doFadeIn holds and fadeAlpha is above zero. When the flourish is nearly
 * over, Start records hipJoint and hipPosition, and from then on LateUpdate uses them to keep the
 * hip in place.
 */
using UnityEngine;
using System;
using System.Collections;
using Boo.Lang.Runtime;

[Serializable]
public class CutsceneFX : MonoBehaviour
{
	/// <summary>
	/// Default flare times give a ramp up from 3 s to 5 s, full brightness until 8 s, and a ramp
	/// down from 8 s to 10 s.
	/// </summary>
	public CutsceneFX()
	{
		this.crossFadeTime = 0.1f;
		this.flareStartTimeIn = 3;
		this.flareEndTimeIn = 5;
		this.flareStartTimeOut = 8;
		this.flareEndTimeOut = 10;
		this.doFadeIn = true;
		this.fadeInTime = 1f;
		this.doFlourish = true;
		this.fadeAlpha = 1;
	}

	/// <summary>
	/// These are the clip names played on the rigs' Animation components.
	/// </summary>
	public static string idleId = "idle";

	public static string flourishId = "flourish";

	public GameObject malePrefabFallback = null;

	public CutsceneDiscFX discPrefab = null;

	public Animation transitionAnimation = null;

	public float transitionDelta = 0;

	public float delayDelta = 0;

	public float crossFadeTime;

	public UnityEngine.Transform forwardRoot = null;

	public UnityEngine.Transform reverseRoot = null;

	public Transform flareRoot = null;

	public float flareStartTimeIn;

	public float flareEndTimeIn;

	public float flareStartTimeOut;

	public float flareEndTimeOut;

	public bool doFadeIn;

	public float fadeInTime;

	public bool doFlourish;

	public AnimationFX title = null;

	public float finalMatchDelay;

	public AnimationFX finalMatch = null;

	/// <summary>
	/// Holds the current fade opacity from 0 to 1. It is set to -1 once the fade-in ends, so OnGUI
	/// stops drawing.
	/// </summary>
	private float fadeAlpha;

	private GUIStyle backgroundStyle = null;

	private Texture2D fadeTexture = null;

	public virtual void Update()
	{
		DDGame game = DDGame.Inst;
		// Skipping is allowed in single player only; without a game instance the null reads as
		// false.
		if (RuntimeServices.ToBool((!game ? game : (object)DDGame.Inst.IsSinglePlayer)))
		{
			// A skip saves the camera location, the same step Start takes before the scene change.
			if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
			{
				MatchMgr.SaveCameraLocation();
				if (DDGame.Inst)
				{
					Application.LoadLevel("DiscArena");
				}
			}
		}
	}

	public virtual IEnumerator Start()
	{
		backgroundStyle = new GUIStyle();
		fadeTexture = new Texture2D(1, 1);
		backgroundStyle.normal.background = fadeTexture;
		// The overlay starts fully opaque black, so the rigs spawned below are hidden until the
		// fade runs.
		ComputeFadeTexture(1);
		if (flareRoot)
		{
			StartCoroutine(DoFlares());
		}
		// The final-match banner shows when there is no game instance, or in single player against
		// Rinzler.
		if ((!DDGame.Inst || DDGame.Inst.IsSinglePlayer && DDGame.Inst.RemoteActor == DDGame.Actor.Rinzler))
		{
			StartCoroutine(DoFinalMatchUI());
		}
		GameObject reverseRig = null;
		GameObject forwardRig = null;
		if (!DDGame.Inst)
		{
			// With no game instance, the fallback prefab is used for both sides.
			forwardRig = UnityEngine.Object.Instantiate(malePrefabFallback, forwardRoot.position, forwardRoot.rotation) as GameObject;
			forwardRig.transform.parent = forwardRoot;
			reverseRig = UnityEngine.Object.Instantiate(malePrefabFallback, reverseRoot.position, reverseRoot.rotation) as GameObject;
			reverseRig.transform.parent = reverseRoot;
		}
		else
		{
			var forwardAssets = DDGame.Inst.AssetsFor(DDGame.Inst.forwardActor);
			forwardRig = (GameObject)UnityEngine.Object.Instantiate(forwardAssets.AssetAsGameObject, forwardRoot.position, forwardRoot.rotation);
			forwardRig.transform.parent = forwardRoot;
			var reverseAssets = DDGame.Inst.AssetsFor(DDGame.Inst.reverseActor);
			reverseRig = (GameObject)UnityEngine.Object.Instantiate(reverseAssets.AssetAsGameObject, reverseRoot.position, reverseRoot.rotation);
			reverseRig.transform.parent = reverseRoot;
		}
		GladiatorFX fx = (GladiatorFX)forwardRig.GetComponent(typeof(GladiatorFX));
		fx.InitOpponentColor();
		// The forward rig gets InitOpponentColor before the discs are attached, and each disc
		// takes its color from its own rig.
		AttachDiscTo(reverseRig);
		AttachDiscTo(forwardRig);
		// The idle clips start one frame after the rigs are created.
		yield return null;
		reverseRig.animation.Play(CutsceneFX.idleId);
		forwardRig.animation.Play(CutsceneFX.idleId);
		if (doFadeIn)
		{
			float duration = 0;
			while (duration < fadeInTime)
			{
				yield return null;
				duration += Time.deltaTime;
				// Opacity falls linearly. With fadeInTime 1, it is 0.75 after 0.25 s and 0 at the
				// end.
				ComputeFadeTexture(1 - duration / fadeInTime);
			}
			doFadeIn = false;
			fadeAlpha = -1;
			// fadeInTime is subtracted so the total wait from idle matches the no-fade branch:
			// clip length plus transitionDelta.
			yield return new WaitForSeconds(transitionAnimation.clip.length + transitionDelta - fadeInTime);
		}
		else
		{
			yield return new WaitForSeconds(transitionAnimation.clip.length + transitionDelta);
		}
		if (doFlourish)
		{
			UnityEngine.Object.Instantiate(title);
			forwardRig.animation.CrossFade(CutsceneFX.flourishId);
			Transform cam = Camera.main.transform;
			// The camera is detached so it moves in world space while easing toward the hip.
			cam.parent = null;
			GladiatorRig actualRig = (GladiatorRig)forwardRig.GetComponent(typeof(GladiatorRig));
			float t = forwardRig.animation[CutsceneFX.flourishId].length;
			while (t > 0)
			{
				yield return null;
				t -= Time.deltaTime;
				// In roughly the last 0.3 s, the hip position is captured each frame, and idle is
				// frozen at speed 0 so the rig holds a pose.
				if (t < 0.3f)
				{
					hipJoint = actualRig.hipJoint;
					hipPosition = hipJoint.position;
					forwardRig.animation.CrossFade(CutsceneFX.idleId);
					forwardRig.animation[CutsceneFX.idleId].speed = 0;
				}
				// The camera aims at a point offset from the hip (0.2 below it and 5 along z) and
				// turns toward the upper torso.
				cam.position = Ease.Towards(cam.position, actualRig.hipJoint.position + new Vector3(0, -0.2f, 5), 0.9f);
				cam.rotation = Ease.Towards(cam.rotation, Quaternion.LookRotation(actualRig.upperTorsoJoint.position - cam.position), 0.9f);
			}
			MatchMgr.SaveOpponentStartLocation(actualRig.hipJoint.position);
			for (t = delayDelta; t > 0; t -= Time.deltaTime)
			{
				yield return null;
				Vector3 localPosition = Camera.main.transform.localPosition;
				// The camera drifts back 0.1 units per second along local z for delayDelta
				// seconds.
				localPosition.z -= 0.1f * Time.deltaTime;
				Camera.main.transform.localPosition = localPosition;
			}
		}
		MatchMgr.SaveCameraLocation();
		if (DDGame.Inst)
		{
			Application.LoadLevel("DiscArena");
		}
	}

	private Transform hipJoint = null;

	private Vector3 hipPosition = new Vector3();

	/// <summary>
	/// This runs after the animation has posed the rig. It keeps the hip's y from the animation but
	/// pins its x and z to the captured hipPosition.
	/// </summary>
	public virtual void LateUpdate()
	{
		if (hipJoint)
		{
			Vector3 position = hipJoint.position;
			position.x = hipPosition.x;
			position.z = hipPosition.z;
			hipJoint.position = position;
		}
	}

	public virtual void AttachDiscTo(GameObject rigObject)
	{
		GladiatorRig rig = (GladiatorRig)rigObject.GetComponent(typeof(GladiatorRig));
		// The disc is parented to the disc port, and its local transform is reset so it sits
		// exactly on the joint.
		CutsceneDiscFX disc = (CutsceneDiscFX)UnityEngine.Object.Instantiate(discPrefab, rig.discPortJoint.position, rig.discPortJoint.rotation);
		disc.transform.parent = rig.discPortJoint;
		disc.transform.localPosition = Vector3.zero;
		disc.transform.localRotation = Quaternion.identity;
		disc.SetColorFrom(rig);
	}

	public virtual IEnumerator DoFinalMatchUI()
	{
		yield return new WaitForSeconds(finalMatchDelay);
		UnityEngine.Object.Instantiate(finalMatch);
	}

	public virtual IEnumerator DoFlares()
	{
		// Brightness is read from the first flare before all flares are zeroed, and that value
		// becomes the peak for every flare.
		Component[] flares = flareRoot.GetComponentsInChildren(typeof(LensFlare));
		if (flares.Length == 0)
		{
			yield break;
		}
		LensFlare firstFlare = (LensFlare)flares[0];
		LensFlare current = null;
		float maxBrightness = firstFlare.brightness;
		IEnumerator enumerator = flares.GetEnumerator();
		for (; enumerator.MoveNext(); current.brightness = 0)
		{
			current = (LensFlare)enumerator.Current;
		}
		yield return new WaitForSeconds(flareStartTimeIn);
		float rampDuration = flareEndTimeIn - flareStartTimeIn;
		// Ramp factor: with the defaults 3 and 5, rampDuration is 2 and rampRate 0.5, so one second
		// in the brightness is half the peak. Equal start and end times make rampDuration zero and
		// skip the loop.
		float rampRate = 1f / rampDuration;
		float t = 0;
		while (t < rampDuration)
		{
			IEnumerator enumerator1 = flares.GetEnumerator();
			for (; enumerator1.MoveNext(); current.brightness = maxBrightness * rampRate * t)
			{
				current = (LensFlare)enumerator1.Current;
			}
			yield return null;
			t += Time.deltaTime;
		}
		// The ramp loop stops short of rampDuration, so brightness is pinned to the exact peak here.
		IEnumerator enumerator2 = flares.GetEnumerator();
		for (; enumerator2.MoveNext(); current.brightness = maxBrightness)
		{
			current = (LensFlare)enumerator2.Current;
		}
		// This holds full brightness until the fade-out starts. With the defaults, that is 8 − 5 =
		// 3 s.
		yield return new WaitForSeconds(flareStartTimeOut - flareEndTimeIn);
		rampDuration = flareEndTimeOut - flareStartTimeOut;
		rampRate = 1f / rampDuration;
		t = 0;
		while (t < rampDuration)
		{
			IEnumerator enumerator3 = flares.GetEnumerator();
			// The fade-out mirrors the ramp in. With the defaults, rampRate is 0.5, so after 1 s
			// each flare is at half the peak.
			for (; enumerator3.MoveNext(); current.brightness = maxBrightness * (1f - rampRate * t))
			{
				current = (LensFlare)enumerator3.Current;
			}
			yield return null;
			t += Time.deltaTime;
		}

		// The ramp-out loop can end with a little brightness left, so every flare is set to
		// exactly 0 here.
		IEnumerator enumerator4 = flares.GetEnumerator();
		for (; enumerator4.MoveNext(); current.brightness = 0)
		{
			current = (LensFlare)enumerator4.Current;
		}
	}

	public virtual void OnGUI()
	{
		if (doFadeIn && !(fadeAlpha <= 0f))
		{
			GUI.depth = 1000;
			// The label extends 10 pixels past each screen edge so the overlay covers the whole
			// screen.
			GUI.Label(new Rect(-10, -10, Screen.width + 20, Screen.height + 20), fadeTexture, backgroundStyle);
		}
	}

	private void ComputeFadeTexture(float u)
	{
		// The value is clamped to 0..1, and the 1x1 texture is rewritten and applied so the next
		// OnGUI draws the new opacity.
		fadeAlpha = Mathf.Clamp01(u);
		fadeTexture.SetPixel(0, 0, new Color(0, 0, 0, fadeAlpha));
		fadeTexture.Apply();
	}

	public virtual void Main()
	{
	}
}
