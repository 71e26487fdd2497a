/*
 * Drives a gladiator's animation blending and procedural spine lean from the Gladiator component
 * on the root transform. Start registers each clip as a zero-speed, zero-weight state. Update then
 * splits weight between idle, the four run clips and the current jump clip, and sets the run
 * clips' normalized time by hand. FixedUpdate estimates acceleration, which LateUpdate turns into
 * spine rotations added on top of the animated pose. The OnGladiator handlers switch clip sets on
 * game events and create or remove the charge and aim effects that Update and LateUpdate call
 * into. Without a Gladiator, Start only adds the idle and flourish clips and destroys this
 * component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class GladiatorFX : MonoBehaviour {
	public AnimationClip flourish;
	// time between which flourish effects are played
	public float flourishStartTimeNorm = 0;
	public float flourishEndTimeNorm = 1;
	public AnimationClip runForward;
	public AnimationClip strafeLeft;
	public AnimationClip strafeRight;
	public AnimationClip backPedal;
	public AnimationClip idle;
	public AnimationClip jumpCycle;
	public AnimationClip loopKick;
	public float loopKickSpeed = 1;
	public AnimationClip wallJump;
	public AnimationClip stun;
	public AnimationClip landing;
	public ChargeFX chargeFxLocal;
	public ChargeFX chargeFxRemote;
	public AimFX aim;
	public GladiatorParticleFX particleFx;
	public kGladiatorFX globals; // set to a null instance to use global settings

	[HideInInspector]
	public Gladiator gladiator;
	[HideInInspector]
	public Animation pose;
	/// <summary>
	/// States for idle, jump cycle, loop kick, strafe left, strafe right, run forward, back pedal,
	/// stun, wall jump and landing, in that order; Start assigns them.
	/// </summary>
	[HideInInspector]
	public AnimationState
		i, j, lk, l, r, f, b, s, wj, fl, lnd;
	
	/// <summary>
	/// The jump or loop-kick state blended in while airborne, or null when there is none.
	/// </summary>
	private AnimationState jcurr;
	
	private Transform reflroot, poseroot;

	private Quaternion lean = Quaternion.identity;
	/// <summary>
	/// idleWeight is 1 when standing and reaches 0 at exitIdleSpeed. jumpWeight starts at 0.5 on a
	/// jump and ramps to 1. runWeight gets whatever weight is left.
	/// </summary>
	private float idleWeight = 1.0f,
		jumpWeight, runWeight;
	/// <summary>
	/// Set to 1 by a deflect or smack, then decays to 0 over leanBackTime in LateUpdate.
	/// </summary>
	private float leanBackAmount;
	
	/// <summary>
	/// Non-null while a charge effect exists; its presence puts Update and LateUpdate into strafing
	/// mode.
	/// </summary>
	private ChargeFX chargeFx;
	private AimFX aimFx;

	public virtual void Start () {
		pose = animation;		
		poseroot = transform.root;	
		gladiator = (Gladiator) poseroot.GetComponent(typeof(Gladiator));
		
		if (gladiator) {

		// InitClip leaves every state enabled at zero speed and weight; the lines below pick which
		// states start active and how fast they play.
		i = InitClip(idle);
		j = InitClip(jumpCycle);
		lk = InitClip(loopKick);
		f = InitClip(runForward);
		l = InitClip(strafeLeft);
		r = InitClip(strafeRight);
		b = InitClip(backPedal);
		s = InitClip(stun);
		wj = InitClip(wallJump);
		lnd = InitClip(landing);
		i.weight = 1;
		lnd.weight = 8; // base over others for 1 sec
		i.speed = 1;
		j.speed = 2;
		lk.speed = loopKickSpeed;
		wj.speed = 2;
		s.speed = 1;
		lnd.speed = 1;
		s.enabled = false;
		lk.enabled = false;
		j.enabled = false;
		wj.enabled = false;
		lnd.enabled = false;
		
		poseroot.rotation = Quaternion.LookRotation(gladiator.Forward);

		// A stunTime of 0 is filled in from the clip, e.g. a 2 s stun clip with a 0.5 s transition
		// gives 1.5 s.
		if (gladiator.stunTime == 0) gladiator.stunTime = s.length - globals.stunTransitionTime;
		// A gladiator that is already charging when this starts gets its charge effect created at
		// once.
		if (gladiator.IsCharging) OnGladiatorCharge(gladiator);
		
		if (MatchMgr.Inst && gladiator == MatchMgr.Inst.Remote.gladiator)
			InitOpponentColor();
		
		if (particleFx) {
			var rig = GetComponent(typeof(GladiatorRig)) as GladiatorRig;
			var fx = Instantiate(particleFx,
				rig.upperTorsoJoint.position, rig.upperTorsoJoint.rotation) as GladiatorParticleFX;
			fx.transform.parent = gladiator.Root;
			fx.SetColor(rig.GlowColor);
		}
		} else {
			// Without a Gladiator, only the idle and flourish clips are registered under
			// CutsceneFX ids.
			pose.AddClip(idle, CutsceneFX.idleId);
			pose.AddClip(flourish, CutsceneFX.flourishId);
			Destroy(this);
		}

	}
	
	public virtual void Update () {
		if (!gladiator) return;
		
		// play landing for 1 sec
		if (lnd.enabled) {
			// Landing weight fades linearly from 8 to 0 over the clip; halfway through it is 4.
			if (lnd.time >= lnd.clip.length) lnd.enabled = false;
			else lnd.weight = (1f-lnd.normalizedTime)*8;
		}

		// While stunned, blending stops here, so idle and run weights stay as they were while the
		// stun clip plays.
		if (gladiator.IsStunned) return;
		
		if (gladiator.IsWallRunning) {
			poseroot.rotation = Ease.Towards(
				poseroot.rotation,
				Quaternion.LookRotation(gladiator.Forward, gladiator.WallRunNormal),
				0.99f);			
			return;
		}
		
		// Example: with exitIdleSpeed 4 and speed 1, idleWeight is 0.75; at speed 4 or more it is
		// 0.
		idleWeight = Mathf.Clamp01(1 - gladiator.Speed/globals.exitIdleSpeed);
		
		if (gladiator.IsGrounded) {			
			jumpWeight = 0;
			if (jcurr) {
				jcurr.enabled = false;
				jcurr = null;
			}
		}
		if (jcurr != null) {
			// Starting from 0.5, jumpWeight reaches 1 after half of jumpTransitionTime.
			jumpWeight = Mathf.Clamp01(jumpWeight + Time.deltaTime/globals.jumpTransitionTime);
			jcurr.weight = jumpWeight;
		}
		
		// Idle, run and jump weights sum to 1; with jumpWeight 0.5 and idleWeight 0.75, idle gets
		// 0.375 and run 0.125.
		i.weight = (1-jumpWeight)*idleWeight;
		runWeight = (1-jumpWeight)*(1-idleWeight);

		// Frame-time-adjusted easing factor used by every run-clip lerp below.
		float blendRate = Ease.AdjustRate(0.995f, Time.deltaTime);

		var adv = 0.0f;
		
		var v = Geom.NormXZ(gladiator.Body.velocity);

		// With no run weight, all four run clips drop to zero at once instead of easing.
		if (runWeight == 0) {
			l.weight = 0;
			r.weight = 0;
			f.weight = 0;
			b.weight = 0;
			if (chargeFx)
				poseroot.rotation = Ease.Towards(
					poseroot.rotation,
					Quaternion.LookRotation(gladiator.StrafingDirection),
					0.99f);
			else if (!gladiator.IsGrounded) {
				// turn slower in mid-air
				var fwdVel = gladiator.Forward; // vector if velocity below threshold
				var vel = gladiator.Body.velocity;
				// A near-zero horizontal velocity keeps the current Forward, so LookRotation never
				// gets a zero vector.
				if (vel.x*vel.x + vel.z*vel.z > 0.0001f)
					fwdVel = Geom.NormXZ(gladiator.Body.velocity);
				poseroot.rotation = Ease.Towards(
					poseroot.rotation,
					Quaternion.LookRotation(fwdVel),
					0.99f);
			}
		} else {
		// isStrafing is also read by LateUpdate to decide whether to apply acceleration lean.
		isStrafing = chargeFx ||
			(gladiator.direction == Gladiator.Direction.None);
		if (isStrafing) {
			// Velocity direction relative to the facing direction, as an angle in 0..360 measured
			// with Atan2(z, x) in the XZ plane.
			var facingAngle = Mathf.Atan2(
				gladiator.StrafingDirection.z, gladiator.StrafingDirection.x) * Mathf.Rad2Deg;
			var velocityAngle = Mathf.Atan2(v.z, v.x) * Mathf.Rad2Deg;
			var angle = Mathf.DeltaAngle(facingAngle, velocityAngle);
			if (angle < 0) angle += 360;
			
			var leanBackWeight = 0.0f;
			var angslop = 10.0f;
			
			// Each quarter of the angle blends two clips by w, the position within that quarter;
			// e.g. at 45 degrees w is 0.5, so f and l each ease toward half the run weight. The 10
			// degree slop widens the first branch and the last.
			if (angle < 90 + angslop) {
				var w = angle/90;
				f.weight  = Mathf.Lerp(f.weight,
					runWeight * (1.0f-w), blendRate);
				b.weight  = Mathf.Lerp(b.weight,
					0, blendRate);
				l.weight = Mathf.Lerp(l.weight,
					runWeight*w, blendRate);;
				r.weight = Mathf.Lerp(r.weight,
					0, blendRate);						
			} else if (angle < 180) {
				var w = (angle - 90)/90;
				f.weight = Mathf.Lerp(f.weight,
					0, blendRate);
				b.weight  = Mathf.Lerp(b.weight,
					runWeight*w, blendRate);					
				r.weight = Mathf.Lerp(r.weight,
					runWeight*(1.0f-w), blendRate);
				l.weight = Mathf.Lerp(l.weight,
					0, blendRate);

				// lean back
				leanBackWeight = w;
			} else if (angle < 270 - angslop) {
				var w = (angle - 180)/90;
				f.weight = Mathf.Lerp(f.weight,
					0, blendRate);
				b.weight  = Mathf.Lerp(b.weight,
					runWeight*(1.0f-w), blendRate);
				r.weight = Mathf.Lerp(r.weight,
					0, blendRate);
				l.weight = Mathf.Lerp(l.weight,
					runWeight*w, blendRate);;
				// Lean-back is strongest next to the 180 degree boundary and fades toward 270.
				leanBackWeight = 1.0f-w;
			} else {
				var w = (angle - 270)/90;
				f.weight  = Mathf.Lerp(f.weight,
					runWeight*w, blendRate);
				b.weight  = Mathf.Lerp(b.weight,
					0, blendRate);
				l.weight  = Mathf.Lerp(l.weight,
					0, blendRate);
				r.weight = Mathf.Lerp(r.weight,
					runWeight*(1.0f-w), blendRate);						
			}
			
			poseroot.rotation = Ease.Towards(
				poseroot.rotation,
				Quaternion.LookRotation(gladiator.StrafingDirection),
				0.99f);

			// correct movement animation speed for strafing/normal
			var strafingSpeedPercent = 0.1f;
			var strafingSlopeSharpness = 0.01f;
			// This is a steep sigmoid in lean-back. With leanBackWeight 0 it is about +1, at 0.1 it
			// is 0, and at 0.2 or more it is about -1, so backpedal plays the run cycle in reverse.
			var strafingWeight = 1-2/(1+Mathf.Exp((strafingSpeedPercent - leanBackWeight)/strafingSlopeSharpness));
			
			// A negative strafingWeight makes adv negative, so runTime runs backward.
			adv = strafingWeight * Time.deltaTime;					
		} else {
			// assuming wlak scale == run scale, same weight
			f.weight = Mathf.Lerp(f.weight, runWeight, blendRate);
			b.weight = Mathf.Lerp(b.weight, 0, blendRate);
			l.weight = Mathf.Lerp(l.weight, 0, blendRate);
			r.weight = Mathf.Lerp(r.weight, 0, blendRate);
			poseroot.rotation = Ease.Towards(
				poseroot.rotation,
				Quaternion.LookRotation(gladiator.PoseDirection),
				0.999999f);
			adv += Time.deltaTime * 1;
		}
		
		runTime += adv;
		
		// Example: with walkAnimScale 0.8 and runTime 3, t is 0.4; back pedal gets 0.6, so it
		// plays mirrored.
		var t = (globals.walkAnimScale * runTime) % 1;
		f.normalizedTime = t;
		b.normalizedTime = 1-t;
		l.normalizedTime = t;
		r.normalizedTime = t;
							
		}
		
		// The charge effect updates after the blend weights are set.
		if (chargeFx) {
			chargeFx.DoUpdate(this);
		}

	}
	
	private float runTime;
	private bool isStrafing = false;
	
	private Vector3 acceleration = Vector3.zero;
	private Vector3 prevVelocity = Vector3.zero;
	
	public virtual void FixedUpdate () {
		if (gladiator) {
			var v = gladiator.Body.velocity;
			// Inside FixedUpdate, Time.deltaTime is the fixed step, so this is the velocity change
			// per second over one physics step.
			acceleration = (v - prevVelocity) / Time.deltaTime;
			prevVelocity = v;
		}
	}
	
	/// <summary>
	/// Runs after animation is sampled, so the spine rotations below add to the animated pose for
	/// this frame.
	/// </summary>
	public virtual void LateUpdate () {
		
		if (chargeFx)
			chargeFx.BeforeLateUpdate(this);
				
		if (gladiator) {
						 
		// The nested if applies acceleration lean only when not wall running and when charging or
		// strafing.
		if (!gladiator.IsWallRunning)
		if (chargeFx || isStrafing) {
			// Forward acceleration pitches the body and sideways acceleration rolls it, scaled by
			// leanAmount and eased.
			lean = Ease.Towards(lean,
				Quaternion.Euler(
					globals.leanAmount*acceleration.z,
					0,
					-globals.leanAmount*acceleration.x),
				0.95f);
			
			// Each joint is premultiplied by q and then q is squared, so with three joints the
			// added rotations are 1/3, 2/3 and 4/3 of the lean.
			var sa = 1f/gladiator.Rig.spineJoints.Length;
			var q = Quaternion.Slerp(Quaternion.identity, lean, sa);
			if (chargeFx) q *= Quaternion.Slerp(Quaternion.identity,
				Quaternion.Euler(1.0f*gladiator.StrafingDirection.z, 0, -1.0f*gladiator.StrafingDirection.x),
				0.95f);
			foreach (var t in gladiator.Rig.spineJoints) {
				t.rotation = q * t.rotation;
				q *= q;
			}
		}
		
		// Lean-back tilts along StrikeDirection by leanBackAmount times leanBackDegrees, spread
		// down the spine in the same way as the lean above.
		if (leanBackAmount > 0.01f) {
			leanBackAmount -= Time.deltaTime/globals.leanBackTime;
			
			var d = leanBackAmount * globals.leanBackDegrees;
			var q = Quaternion.Euler(
				gladiator.StrikeDirection.z*d,
				0,
				-gladiator.StrikeDirection.x*d);
			
			var sa = 1f/gladiator.Rig.spineJoints.Length;
			q = Quaternion.Slerp(Quaternion.identity, q, sa);
			foreach (var t in gladiator.Rig.spineJoints) {
				t.rotation = q * t.rotation;
				q *= q;
			}
		}
			
		}
		
		// The charge and aim after-hooks run last, after all spine changes.
		if (chargeFx)
			chargeFx.AfterLateUpdate(this);
		
		if (aimFx)
			aimFx.AfterLateUpdate(this);
	}
	
	/// <summary>
	/// An existing charge effect is reused; a new one uses the local or remote prefab and is
	/// parented to the gladiator root. An aim effect is made only for the local gladiator.
	/// </summary>
	public virtual void OnGladiatorCharge (Gladiator g) {
		if (!chargeFx) {
			chargeFx = Instantiate(
				g.IsLocal? chargeFxLocal : chargeFxRemote,
				gladiator.Root.position, gladiator.Root.rotation) as ChargeFX;
			chargeFx.transform.parent = gladiator.Root;
		}
		
		chargeFx.DoStart(this);
		
		if (gladiator.IsLocal && !aimFx)
			aimFx = Instantiate(aim) as AimFX;
	}
	
	/// <summary>
	/// The charge effect is told about the throw but kept; only the aim effect is destroyed.
	/// </summary>
	public virtual void OnGladiatorThrow (Gladiator g) {
		leanBackAmount = 0;
		
		if (chargeFx)
			chargeFx.DoThrow(this);

		if (aimFx) {
			Destroy(aimFx.gameObject);
			aimFx = null;
		}
	}
	
	public virtual void OnGladiatorCancelCharge (Gladiator g) {
		if (chargeFx) {
			chargeFx.Dispose();
			chargeFx = null;
		}
		
		if (aimFx) {
			Destroy(aimFx.gameObject);
			aimFx = null;
		}
	}
		
	/// <summary>
	/// The previous jump state is switched off before the loop-kick or jump state takes over, and
	/// jumpWeight restarts at 0.5.
	/// </summary>
	public virtual void OnGladiatorJump (Gladiator g) {
		if (jcurr != null) {
			jcurr.weight = 0;
			jcurr.enabled = false;
		}
		
		jcurr = g.IsLoopKicking? lk : j;
		jcurr.enabled = true;
		jcurr.time = 0;
		jcurr.weight = jumpWeight = 0.5f;
	}

	public virtual void OnGladiatorLand (Gladiator g) {
		if (jcurr != null) {
			jcurr.weight = 0;
			jcurr.enabled = false;
			jcurr = null;
		}
		// Landing restarts from its first frame; Update sets its fading weight from here on.
		lnd.time = 0;
		lnd.speed = 1;
		lnd.enabled = true;
		// only applying to main spine joint (hip)
		lnd.AddMixingTransform(gladiator.Rig.spineJoints[0]);
	}
	
	/// <summary>
	/// Idle and run clips are disabled so the wall-jump clip plays alone; Update returns early
	/// while wall running.
	/// </summary>
	public virtual void OnGladiatorWallRun (Gladiator g) {
		leanBackAmount = 0;
		if (jcurr != null) {
			jcurr.weight = 0;
			jcurr.enabled = false;
		}
		i.enabled = false;
		l.enabled = false;
		r.enabled = false;
		f.enabled = false;
		b.enabled = false;
		wj.time = 0;
		wj.weight = 1;
		wj.enabled = true;
		wj.speed = 2;
	}
	
	public virtual void OnGladiatorWallRepel (Gladiator g) {
		OnGladiatorWallRunCancel(g);
	}
	
	/// <summary>
	/// Restores the ground clips and restarts the plain jump clip as the airborne state at weight
	/// 0.5.
	/// </summary>
	public virtual void OnGladiatorWallRunCancel (Gladiator g) {
		leanBackAmount = 0;
		wj.enabled = false;
		i.enabled = true;
		l.enabled = true;
		r.enabled = true;
		f.enabled = true;
		b.enabled = true;
		if (jcurr != null) {
			jcurr.weight = 0;
			jcurr.enabled = false;
		}
		jcurr = j;
		jcurr.enabled = true;
		jcurr.time = 0;
		jcurr.weight = jumpWeight = 0.5f;
	}
	
	/// <summary>
	/// Everything but the stun clip is disabled, and the body faces against the strike. A running
	/// stun fade is stopped so it cannot fade the new stun.
	/// </summary>
	public virtual void OnGladiatorStunned (Gladiator g) {
		leanBackAmount = 0;
		if (jcurr != null) {
			jcurr.weight = 0;
			jcurr.enabled = false;
		}
		i.enabled = false;
		l.enabled = false;
		r.enabled = false;
		f.enabled = false;
		b.enabled = false;
		wj.enabled = false;
		s.time = 0;
		s.weight = 1;
		s.enabled = true;
		poseroot.rotation = Quaternion.LookRotation(-g.StrikeDirection);
		StopCoroutine("DoStunFalloff");
	}
	
	public virtual void OnGladiatorDeflect (Gladiator g) {
		leanBackAmount = 1;
	}

	public virtual void OnGladiatorSmacked (Gladiator g) {
		leanBackAmount = 1;
	}

	/// <summary>
	/// The coroutine is started by name so that StopCoroutine with the same name in
	/// OnGladiatorStunned can stop it.
	/// </summary>
	public virtual void OnGladiatorReady (Gladiator g) {
		StartCoroutine("DoStunFalloff");
		i.enabled = true;
		l.enabled = true;
		r.enabled = true;
		f.enabled = true;
		b.enabled = true;
	}
	
	/// <summary>
	/// Stun weight falls by deltaTime/stunTransitionTime each frame; with a 0.5 s transition it
	/// goes from 1 to 0 in about 0.5 s, and the state is disabled once the weight is at or below
	/// 0.01.
	/// </summary>
	public virtual IEnumerator DoStunFalloff () {
		while (s.weight > 0.01f) {
			s.weight = Mathf.Clamp01(s.weight - Time.deltaTime/globals.stunTransitionTime);
			yield return null;
		}
		s.enabled = false;
	}
	
	/// <summary>
	/// The state is keyed by the clip's own name, so two fields given the same clip share one
	/// state.
	/// </summary>
	public virtual AnimationState InitClip(AnimationClip clip) {
		pose.AddClip(clip, clip.name);
		pose[clip.name].enabled = true;
		pose[clip.name].speed = 0;
		pose[clip.name].weight = 0; 
		return pose[clip.name];
	}
	
	/* assumes we can't switch colors midmatch */
	public virtual void InitOpponentColor () {
		// Applies only when the remote actor is a gladiator.
		if (DDGame.Inst && DDGame.Inst.RemoteActorIsGladiator)
			InitGlowColor(this, DDGame.Inst.OpponentColor);
	}
	
	/// <summary>
	/// Each shared material that has _GlowColor is replaced with a tinted copy, so other objects
	/// using the original keep their color; renderers without the property are left unchanged.
	/// </summary>
	public static void InitGlowColor (Behaviour behaviour, UnityEngine.Color c) {
		var renderers = behaviour.GetComponentsInChildren(typeof(Renderer));
		foreach (Renderer r in renderers) {
			var m = r.sharedMaterial;
			if (m.HasProperty("_GlowColor")) {
				m = new Material(m);
				m.SetColor("_GlowColor", c);
				r.sharedMaterial = m;
			}
		}
	}
}
