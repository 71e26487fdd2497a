/*
 * Drives one arena fighter: it runs in eight compass directions on the XZ plane, charges and
 * throws its disc, jumps, wall-runs, and reacts to incoming strikes by dodging, deflecting, being
 * smacked or being stunned. FixedUpdate does the physics work: it clamps speed, applies the
 * running force, counts down the jump and grounded ticks, and snapshots positions for
 * interpolation. Update advances the charge, stun and cool-down timers. mCharge below zero means
 * not charging, and mStun or mCoolDown above zero mean those states are active. Each state change
 * is announced through BroadcastMessage, and no receiver is required.
 */
using UnityEngine;
using System.Collections.Generic;

public class Gladiator : MonoBehaviour
{
	/// <summary>
	/// One over the square root of two, so each diagonal vector in cDirections has unit length.
	/// </summary>
	const float InvRadical2 = 0.70710678118654752440084436210485f;
	
	public enum Direction
	{
		None,
		North,
		South,
		East,
		West,
		NorthWest,
		NorthEast,
		SouthWest,
		SouthEast
	}
	
	public enum StrikeResult
	{
		Ignored,
		Deflected,
		Smacked,
		Stunned
	}

	/// <summary>
	/// Indexed by (int)Direction, so the order must match the enum. North is +z and East is +x.
	/// </summary>
	static Vector3[] cDirections = {
		new Vector3(0, 0, 0),
		new Vector3(0, 0, 1),
		new Vector3(0, 0, -1),
		new Vector3(1, 0, 0),
		new Vector3(-1, 0, 0),
		new Vector3(-InvRadical2, 0, InvRadical2),
		new Vector3(InvRadical2, 0, InvRadical2),
		new Vector3(-InvRadical2, 0, -InvRadical2),
		new Vector3(InvRadical2, 0, -InvRadical2),
	};
	
	/// <summary>
	/// Also indexed by (int)Direction. When Z is locked, each direction keeps only its east/west
	/// part. North and South become None, and NorthWest becomes West.
	/// </summary>
	static Direction[] kLockZMap = {
		Direction.None,
		Direction.None,
		Direction.None,
		Direction.East,
		Direction.West,
		Direction.West,
		Direction.East,
		Direction.West,
		Direction.East
	};
	
	/// <summary>
	/// These are turns about the Z axis that DoWallJump applies to the wall normal. At x &gt; 0 a
	/// normal of (-1,0,0) turned by kRotateRight gives (0,1,0), a climb straight up.
	/// </summary>
	static Quaternion kRotateRight = Quaternion.Euler(0, 0, -90);
	static Quaternion kRotateLeft = Quaternion.Euler(0, 0, +90);
	
	/// <summary>
	/// This is the half-width of the aim arc on each side of forward. A strafing norm of -1..1 maps
	/// to ±this many degrees.
	/// </summary>
	public float aimingFovDegrees = 45;
	public float deflectFov = 90;
	/// <summary>
	/// A strike whose charge is above this value stuns. A strike at or below it only smacks.
	/// </summary>
	public float stunThreshold = 0.9f;
	public float chargeTime = 4.0f;
	public float stunTime = 4.0f;
	public float coolDownAfterStunTime = 2.0f;
	public float jumpImpulse = 20;
	public float repelImpulse = 5;
	public float minThrowImpulse = 12;
	public float maxThrowImpulse = 30;
	public float accelThrowImpulse = 35;
	public float strikeImpulse = 5;
	
	public float runningAcceleration = 40.0f;
	public float topSpeed = 10.0f;

	/// <summary>
	/// Start multiplies the capsule radius by this once, and only in multiplayer.
	/// </summary>
	public float colliderScaleFactorMP = 1.25f;
	
	//-------------------------------------------------------------------
	// properties / querys
	//-------------------------------------------------------------------
	public Vector3 Position
	{
		get {
			// This blends the last two FixedUpdate body positions by the fraction of a fixed step
			// that has passed since. With fixedDeltaTime 0.02, a reading 0.01 s later gives the
			// midpoint. The clamp holds the result at mNextPosition once a full step has passed.
			return Vector3.Lerp(
				mPrevPosition, 
				mNextPosition,
				Mathf.Clamp01((Time.time - mLastSimTime) / Time.fixedDeltaTime)
			);
		}
	}
	
	public Rigidbody Body { get { return mBody; } }
	public GladiatorRig Rig { get { return mRig; } }
	public Disc OwnedDisc { get { return mDisc; } }
	public Transform Root { get { return mRoot; } }
	public bool InContactWithGround { get { return mGrounded; } }
	public bool IsForward { get { return side == DDGame.Side.Forward; } }
	
	/// <summary>
	/// This is false for the five fixed steps after a jump. Otherwise it is true while touching the
	/// floor, or for mGrndTicks more steps after leaving it.
	/// </summary>
	public bool IsGrounded { get { return mJumpTicks == 0 && (mGrounded || mGrndTicks > 0); } }
	/// <summary>
	/// This reads mRig, so it needs OnRigReady to have run first.
	/// </summary>
	public bool IsDiscInHand { get { return mDisc.Root.parent == mRig.handPropJoint; } }
	/// <summary>
	/// mCharge is -1 when not charging. From 0 upward it is the charge progress, which the Charge
	/// property clamps to 1.
	/// </summary>
	public bool IsCharging { get { return mCharge >= 0; } }
	public bool IsStunned { get { return mStun > 0; } }
	public bool IsCoolingDown { get { return mCoolDown > 0; } }
	public bool IsDerezzed { get { return mEnergy < float.Epsilon; } }
	public bool IsLoopKicking { get { return mIsLoopKicking; } }
	public bool IsWallRunning { get { return mIsWallJumping; } }
	
	public Vector3 InputDirection { get { return cDirections[(int)direction]; } }
	public Vector3 StrafingDirection { get { return mStrafingDirection; } }
	public Vector3 PoseDirection { get { return IsCharging || direction == Direction.None ? mStrafingDirection : InputDirection; } }
	public float StrafingDirectionNorm { get { return mStrafingNorm; } }
	/// <summary>
	/// The input angle spreads the norm over ±90°, while the output angle spreads it over
	/// ±aimingFovDegrees. With forward at 90°, a norm of 0.5 and a FOV of 45, these give 135° and
	/// 112.5°.
	/// </summary>
	public float StrafingDirectionInputDegrees { get { return mForwardDegreesXZ + mStrafingNorm * 90.0f; } }
	public float StrafingDirectionOutputDegrees { get { return mForwardDegreesXZ + mStrafingNorm * aimingFovDegrees; } }
	public Vector3 WallRunNormal { get { return mWallRunNormal; } }
	public Vector3 StrikeDirection { get { return mStrikeDirection; } }
	public Vector3 Forward { get { return mForward; } }
	/// <summary>
	/// Up crossed with forward: a forward of (0,0,1) gives (1,0,0).
	/// </summary>
	public Vector3 Right { get { return Vector3.Cross(Vector3.up, mForward); } }
	public float Speed { get { return mSpeed; } }
	public float Charge { get { return Mathf.Clamp01(mCharge); } }
	public float Discharge { get { return Mathf.Clamp01(mDischarge); } }
	public float Energy { get { return Mathf.Clamp01(mEnergy); } }
	public int Score { get { return mScore; } }
	
	public bool ShotBlocking { get { return mShotBlockingAbility; } }
	
	public Vector3 Acceleration { get { return mAcceleration; } }
	public int TimesGotHit { get { return mTimesGotHit; } }
	public bool NoHitter { get { return mTimesGotHit == 0; } }
	public int TimesGotStunned { get { return mTimesGotStunned; } }
	public int PowerUpsCollected { get { return mTimesPowerUpsCollected; } }
	public bool GotAnyPowerUps { get { return mTimesPowerUpsCollected > 0; } }
	public int JumpCount { get { return mTimesJumped; } }
	public bool EverJumped { get { return mTimesJumped > 0; } }
	public int ThrowCount { get { return mTimesThrownDisc; } }
	public int TimesDeflectedDisc { get { return mTimesDeflectedADisc; } }
	public int TimesRicochet { get { return mTimesRicochet; } }
	public PowerUp.Type OnDeckPowerUp { get { return mOnDeckPowerUp; } }
	public PowerUp.Type InUsePowerUp { get { return mPowerUpInUse; } }
	public DDGame.Actor Actor { get { return (this == MatchMgr.Inst.forward.gladiator ? DDGame.Inst.forwardActor : DDGame.Inst.reverseActor); } }
	public bool IsLocal
	{
		get
		{
			// With no DDGame instance, the object name decides whether this fighter is local.
			if (!DDGame.Inst)
				return this.name == "GladiatorReverse";
			return (DDGame.Inst.localSide == side);
		}
	}
		
	//-------------------------------------------------------------------
	// API
	//-------------------------------------------------------------------
	public void ResetRicochet() { mTimesRicochet = 0; }
	public void Ricochet() { ++mTimesRicochet; }
	/// <summary>
	/// This is a one-way switch. It collapses the floor depth to the current z. From then on,
	/// RunInDirection filters through kLockZMap, FixedUpdate zeroes the z velocity, and AddForce
	/// drops the z force.
	/// </summary>
	public void LockZ()
	{
		if (mLockZ) return;
		mLockZ = true;
		floor.zMin = mRoot.position.z;
		floor.zSize = 0;
	}
	public void RunInDirection(Direction d)
	{
		// The mapping runs before the comparison, so North under a Z lock counts as stopping.
		if (mLockZ) d = kLockZMap[(int)d];

		if (d != direction)
		{
			direction = d;
			this.BroadcastMessage("OnGladiatorChangeDirection", this, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// This sorts the vector into eight 45° sectors, each centred on a compass direction, with the
	/// angle measured from +x toward +z. (1,0,1) gives 45° and NorthEast. (0,0,-1) gives -90°,
	/// which becomes 270° and South. A zero vector gives 0° and East, never None.
	/// </summary>
	public void RunInDirection(Vector3 d)
	{
		float degrees = Mathf.Atan2(d.z, d.x) * Mathf.Rad2Deg;
		if (degrees < 0) degrees += 360.0f;
		
		if (degrees < 22.5f) 
			RunInDirection(Direction.East);
		else if (degrees < 67.5f) 
			RunInDirection(Direction.NorthEast);
		else if (degrees < 112.5f) 
			RunInDirection(Direction.North);
		else if (degrees < 157.5f) 
			RunInDirection(Direction.NorthWest);
		else if (degrees < 202.5f) 
			RunInDirection(Direction.West);
		else if (degrees < 247.5f) 
			RunInDirection(Direction.SouthWest);
		else if (degrees < 292.5f) 
			RunInDirection(Direction.South);
		else if (degrees < 337.5f) 
			RunInDirection(Direction.SouthEast);
		else 
			RunInDirection(Direction.East);
	}
	
	public void StopRunning()
	{
		RunInDirection(Direction.None);
	}
	
	/// <summary>
	/// Charging needs the match to be playing and the disc in hand, with no stun and no charge
	/// already running. Setting mCharge to 0 starts the timer in Update.
	/// </summary>
	public bool BeginCharging()
	{
		if (!MatchMgr.Inst.IsPlaying) return false;
		if (IsStunned || IsCharging || !IsDiscInHand) return false;
		// The fighter aims along its velocity when moving, and along its facing when nearly still.
		if (mBody.velocity.sqrMagnitude < 1e-6f)
			ChargeInDirection(mForward);
		else
			ChargeInDirection(mBody.velocity);
		mCharge = 0;
		this.BroadcastMessage("OnGladiatorCharge", this, SendMessageOptions.DontRequireReceiver);
		return true;
	}
	
	public void ResetChargeTime() { mCharge = 0; }

	public bool ChargeInDirection(Vector3 d)
	{
		return ChargeInDirection(Mathf.Atan2(d.z, d.x) * Mathf.Rad2Deg);
	}
	
	/// <summary>
	/// This takes the signed angle from forward. Beyond 90° it folds back into the front half: with
	/// forward at 90° and a target of 200°, the delta of 110 becomes 70, giving a norm of about
	/// 0.78.
	/// </summary>
	public bool ChargeInDirection(float degreesXZ)
	{
		float delta = Mathf.DeltaAngle(mForwardDegreesXZ, degreesXZ);
		float deltaMag = Mathf.Abs(delta);
		if (deltaMag > 90.0f)
			delta = Mathf.Sign(delta) * (180.0f - deltaMag);
		return ChargeInDirectionNorm(Mathf.Clamp(delta / 90.0f, -1.0f, 1.0f));
	}
	
	/// <summary>
	/// The norm is not clamped here, so callers keep it within -1..1. Only x and z are written.
	/// With u = -1, forward at 90° and a FOV of 45, the aim is 45°, giving about (0.707, 0, 0.707).
	/// </summary>
	public bool ChargeInDirectionNorm(float u)
	{
		mStrafingNorm = u;
		float radiansXZ = (mForwardDegreesXZ + (mStrafingNorm * aimingFovDegrees)) * Mathf.Deg2Rad;
		mStrafingDirection.x = Mathf.Cos(radiansXZ);
		mStrafingDirection.z = Mathf.Sin(radiansXZ);
		return true;
	}
	
	public bool ChargeInDirectionBasedOnPosition()
	{
		// The fraction across the floor is stretched by 1.5 around the centre and then clamped. s
		// = 1/6 maps to 0, s = 0.75 to 0.875, and s = 5/6 to 1, so the outer sixth on each side
		// saturates.
		float s = (Position.x - floor.xMin) / floor.xSize;
		s = Mathf.Clamp01(1.5f * (s - 0.5f) + 0.5f);
		// The mapping is mirrored for the Forward side so that each side aims toward the same world side.
		// The result is then mapped from [0, 1] to [-1, 1].
		return ChargeInDirectionNorm(-1.0f + ((side == DDGame.Side.Forward ? 1.0f - s : s) * 2.0f));
	}
	
	public bool CancelCharge()
	{
		if (!IsCharging)
			return false;
		mCharge = -1;
		mStrafingNorm = 0;
		this.BroadcastMessage("OnGladiatorCancelCharge", this, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	/// <summary>
	/// While this is enabled, Update calls BeginCharging again on each frame where the fighter is
	/// neither charging nor stunned.
	/// </summary>
	public void EnableAutoCharge(bool enable)
	{
		mDoAutoCharge = enable;
		if (enable)
			BeginCharging();
		else
			CancelCharge();
	}
	
	/// <summary>
	/// This and ComputeMaxChargingDirection give the two edges of the aim arc, at forward ±
	/// aimingFovDegrees.
	/// </summary>
	public Vector3 ComputeMinChargingDirection()
	{
		float radiansXZ = (mForwardDegreesXZ - aimingFovDegrees) * Mathf.Deg2Rad;
		return new Vector3(Mathf.Cos(radiansXZ), 0, Mathf.Sin(radiansXZ));
	}
	
	public Vector3 ComputeMaxChargingDirection()
	{
		float radiansXZ = (mForwardDegreesXZ + aimingFovDegrees) * Mathf.Deg2Rad;
		return new Vector3(Mathf.Cos(radiansXZ), 0, Mathf.Sin(radiansXZ));
	}
	
	/// <summary>
	/// The on-deck power-up becomes the in-use one before mDisc.Throw and the broadcast run, so
	/// InUsePowerUp already returns it during both. With releaseDisc false, the charge still ends
	/// and the throw is still counted.
	/// </summary>
	public bool Throw(bool releaseDisc)
	{
		if (!IsCharging) return false;
		
		mPowerUpInUse = mOnDeckPowerUp;
		if (releaseDisc)
			mDisc.Throw(this);
		mStrafingDirection = mForward;
		mStrafingNorm = 0;
		mCharge = -1;
		
		++mTimesThrownDisc;
		
		this.BroadcastMessage("OnGladiatorThrow", this, SendMessageOptions.DontRequireReceiver);
		
		mOnDeckPowerUp = PowerUp.Type.None;
		return true;
	}

	public void GrabDisc()
	{
		mDisc.Grab(this);
	}

	/// <summary>
	/// AccelShot on deck gives a flat impulse. Otherwise the impulse blends by the clamped charge:
	/// a charge of 0.5 gives 21 with the defaults of 12 and 30.
	/// </summary>
	public float ComputeThrowImpulse()
	{
		return mOnDeckPowerUp == PowerUp.Type.AccelShot ? accelThrowImpulse :
			Mathf.Lerp(minThrowImpulse, maxThrowImpulse, Charge);
	}
	
	/// <summary>
	/// This reads mPowerUpInUse and the charge passed in, not the on-deck power-up or the stored
	/// charge.
	/// </summary>
	public void SimulateThrow(ref Disc.Sim sim, float charge)
	{
		sim.position = mDisc.pose.position;
		sim.speed = (mPowerUpInUse == PowerUp.Type.AccelShot ? accelThrowImpulse :
			Mathf.Lerp(minThrowImpulse, maxThrowImpulse, charge));
			
		RaycastHit hit;
		// The ray tests the disc geometry layer only. On a miss, hit stays default, so
		// hit.point is zero and the direction below aims at the origin.
		if (!Physics.Raycast(sim.position, StrafingDirection, out hit, 100.0f, DDConstants.DiscGeometryLayer))
		{
			Debug.LogWarning("Disc RayCast Failed: " +
				"You probably crossed the streams. Every particle in the " +
				"universe is imploding at the speed of light. " +
				"Total. Protonic. Reversal."
			);
		}
		
		// Only the vertical part is replaced, so the disc aims at the hit point's XZ position but
		// at the disc's target height. The normalize makes sim.direction a unit vector.
		Vector3 toHit = (hit.point - sim.position);
		toHit.y = mDisc.TargetHeight - sim.position.y;
		
		sim.direction = toHit.normalized;
	}
	
	/// <summary>
	/// The y velocity is raised to at least jumpImpulse, and a faster upward velocity is kept.
	/// mJumpTicks = 5 keeps IsGrounded false for five fixed steps, so contact just after takeoff
	/// does not count as a landing. A jump made without the disc in hand is a loop kick.
	/// </summary>
	public bool Jump()
	{
		if (!IsGrounded || IsWallRunning) return false;

		StopRunning();
		Vector3 velocity = mBody.velocity;
		velocity.y = Mathf.Max(velocity.y, jumpImpulse);
		mBody.velocity = velocity;
		mJumpTicks = 5;
		mIsLoopKicking = !IsDiscInHand;
		++mTimesJumped;
		this.BroadcastMessage("OnGladiatorJump", this, SendMessageOptions.DontRequireReceiver);
		return true;
	}
	
	/// <summary>
	/// This does the same bookkeeping as Jump, but with no grounded check and no change to
	/// velocity.
	/// </summary>
	public void RemoteJump(bool isLoopKick)
	{
		mIsLoopKicking = isLoopKick;
		mJumpTicks = 5;
		++mTimesJumped;
		this.BroadcastMessage("OnGladiatorJump", this, SendMessageOptions.DontRequireReceiver);
	}
	
	public bool WillIgnoreStrike { get { return IsStunned || IsCoolingDown || IsLoopKicking || IsWallRunning; } }
	/// <summary>
	/// The checks run in order: ignore, dodge, deflect, then stun or smack. A deflect needs the
	/// shot-block ability, an active charge, and a strike whose reverse is within deflectFov of
	/// forward. A charge of 0.95 stuns and 0.5 smacks with the default threshold. mDischarge is
	/// recorded only on those last two paths.
	/// </summary>
	public StrikeResult TryStrike(Vector3 strike, float charge)
	{
		if (IsStunned || IsCoolingDown)
			return StrikeResult.Ignored;
		else if (IsLoopKicking || IsWallRunning)
		{
			this.BroadcastMessage("OnGladiatorDodge", this, SendMessageOptions.DontRequireReceiver);
			return StrikeResult.Ignored;
		}
		else if (mShotBlockingAbility && IsCharging && Vector3.Angle(mForward, -strike) < deflectFov)
		{
			Deflect(strike);
			return StrikeResult.Deflected;
		}
	
		mDischarge = charge;
		if (charge > stunThreshold)
		{
			Stun(strike);
			return StrikeResult.Stunned;
		}
		
		Smack(strike);
		return StrikeResult.Smacked;
	}
	
	public void Deflect(Vector3 strike)
	{
		++mTimesDeflectedADisc;
		
		mStrikeDirection = Geom.NormXZ(strike);
		this.BroadcastMessage("OnGladiatorDeflect", this, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// This ends any charge and wall-run, pushes the fighter along the strike's XZ direction, and
	/// starts the stun timer that Update counts down.
	/// </summary>
	public void Stun(Vector3 strike)
	{
		CancelCharge();
		CancelWallJump();
		
		mStrikeDirection = Geom.NormXZ(strike);
		AddForce(strikeImpulse * mStrikeDirection);
		mStun = stunTime;
		
		++mTimesGotStunned;
		
		this.BroadcastMessage("OnGladiatorStunned", this, SendMessageOptions.DontRequireReceiver);
	}
	
	public void Smack(Vector3 strike)
	{
		CancelWallJump();
		mStrikeDirection = Geom.NormXZ(strike);
		this.BroadcastMessage("OnGladiatorSmacked", this, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// The coroutine is started by its string name so that CancelWallJump can stop it by the same
	/// name.
	/// </summary>
	public bool StartWallRun(Vector3 normal)
	{
		if (mIsWallJumping) return false;
		mWallRunNormal = normal;
		mIsWallJumping = true;
		this.BroadcastMessage("OnGladiatorWallRun", this, SendMessageOptions.DontRequireReceiver);
		StartCoroutine("DoWallJump");
		return true;
	}
	
	/// <summary>
	/// This restores normal physics with zero velocity and clears the ground state, so the fighter
	/// drops from wherever the climb was cut off.
	/// </summary>
	public bool CancelWallJump()
	{
		if (!mIsWallJumping) return false;
		StopCoroutine("DoWallJump");
		mBody.isKinematic = false;
		mBody.velocity = Vector3.zero;
		mGrounded = false;
		mGrndTicks = 0;
		mIsWallJumping = false;
		this.BroadcastMessage("OnGladiatorWallRunCancel", this, SendMessageOptions.DontRequireReceiver);
		return true;
	}
	
	public void ClearShotBlock()
	{
		mShotBlockingAbility = false;
	}
	
	public void ClearPowerUpInUse()
	{
		mPowerUpInUse = PowerUp.Type.None;
	}
	
	/// <summary>
	/// The three shot power-ups replace any one already on deck. ShotBlock sets a separate flag, so
	/// it can coexist with them. Other types are only counted and broadcast.
	/// </summary>
	public void PowerUpCapture(PowerUp p)
	{
		++mTimesPowerUpsCollected;
		
		switch (p.type)
		{
		case PowerUp.Type.SuperShot:
			mOnDeckPowerUp = PowerUp.Type.SuperShot;
			break;
		case PowerUp.Type.AccelShot:
			mOnDeckPowerUp = PowerUp.Type.AccelShot;
			break;
		case PowerUp.Type.HomingDisc:
			mOnDeckPowerUp = PowerUp.Type.HomingDisc;
			break;
		case PowerUp.Type.ShotBlock:
			mShotBlockingAbility = true;
			break;
		}
		
		this.BroadcastMessage("OnPowerUpCapture", p, SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// A hit is counted even when energy is already gone. Damage is scaled by (1 - defense):
	/// defense 0.25 and u 0.4 remove 0.3. This returns true only for the hit that drops energy
	/// below epsilon.
	/// </summary>
	public bool DrainEnergy(float u)
	{
		++mTimesGotHit;
		
		if (mEnergy > 0)
		{
			mEnergy -= (1-defense) * u;
			if (mEnergy < 0.5f)
				this.BroadcastMessage("OnLowHealthSFX", SendMessageOptions.DontRequireReceiver);
			if (mEnergy < float.Epsilon)
			{
				if (DDGame.Inst.IsSinglePlayer)
					MatchMgr.Inst.OnGladiatorDerez(this);
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Energy is capped at 1 and only raised while below 1.
	/// </summary>
	public void GainEnergy(float u)
	{
		if (mEnergy < 1)
		{
			mEnergy += u;
			if (mEnergy >= 1)
				mEnergy = 1;
		}
	}

	public void ScorePoints(int points)
	{
		mScore += points;
	}
	
	/// <summary>
	/// The ricochet count and the score are not reset here.
	/// </summary>
	public void ResetAchievementWatchers()
	{
		mTimesGotHit = 0;
		mTimesGotStunned = 0;
		mTimesPowerUpsCollected = 0;
		mTimesJumped = 0;
		mTimesDeflectedADisc = 0;
		mTimesThrownDisc = 0;
	}
	
	public void AddScore(int score)
	{
		mScore += score;
	}
	
	//-------------------------------------------------------------------
	// events
	//-------------------------------------------------------------------
	void Start()
	{
		mRoot = transform;
		mBody = rigidbody;
		
		// Both snapshots are seeded so that Position does not blend from the origin on the first
		// frames.
		mPrevPosition = mNextPosition = mBody.position;
		
		mForward = Geom.NormXZ(mRoot.forward);
		// Side is derived from facing. +z forward is the Forward side and anything else is Reverse.
		side = mForward.z > 0 ? DDGame.Side.Forward : DDGame.Side.Reverse;
		
		// The facing angle in degrees, measured from +x toward +z, is the base for all the aim
		// math.
		mForwardDegreesXZ = Mathf.Atan2(mForward.z, mForward.x) * Mathf.Rad2Deg;
		
		mStrafingDirection = mForward;
		mDisc = GetComponentInChildren<Disc>();
		
		ResetAchievementWatchers();
		
		if (DDGame.Inst && DDGame.Inst.IsMultiPlayer)
		{
			CapsuleCollider cc = GetComponent<CapsuleCollider>();
			cc.radius *= colliderScaleFactorMP;
		}
	}
	
	/// <summary>
	/// This stores the rig, which IsDiscInHand needs, tints the disc and grabs it.
	/// </summary>
	void OnRigReady(GladiatorRig rig)
	{
		mRig = rig;
		mDisc.SetColor(mRig.GlowColor);
		GrabDisc();
	}
	
	void FixedUpdate()
	{
		// This is rebuilt each step from the AddForce calls made within the step.
		mAcceleration = Vector3.zero;
		
		if (!mBody.isKinematic)
		{
			Vector3 velocity = mBody.velocity;
			if (IsGrounded)
			{
				if (mLockZ)
				{
					velocity.z= 0;
					if (Mathf.Abs(velocity.x) > topSpeed)
						velocity.x = Mathf.Sign(velocity.x) * topSpeed;
					mBody.velocity = velocity;
				}
				else
				{
					// Only horizontal speed is limited, and y is left alone. A velocity of (12, y,
					// 16) has speed 20. With topSpeed 10 the scale is 0.5, giving (6, 8).
					float speedSq = (velocity.x * velocity.x) + (velocity.z * velocity.z);
					if (speedSq > topSpeed * topSpeed)
					{
						speedSq = topSpeed / Mathf.Sqrt(speedSq);
						velocity.x *= speedSq;
						velocity.z *= speedSq;
						mBody.velocity = velocity;
					}
				}
			}
			mSpeed = velocity.magnitude;
		}
		
		mJumpTicks = (mJumpTicks > 0 ? mJumpTicks - 1 : 0);

		mLastSimTime = Time.time;
		mPrevPosition = mNextPosition;
		mNextPosition = mBody.position;
		
		// The grace ticks count down only while the fighter is off the floor.
		if (!mGrounded && mGrndTicks > 0)
			--mGrndTicks;
		
		// The running force is added after the position snapshot, so it shows up in the next
		// physics step. Direction None adds a zero vector.
		if (!IsStunned && IsGrounded)
			AddForce(runningAcceleration * InputDirection);
	}
	
	void OnCollisionEnter(Collision c)
	{
		if (c.collider.CompareTag("Floor"))
		{
			// The landing fires only on a change into grounded. A floor touch while mJumpTicks is
			// above zero sets mGrounded but raises no landing.
			bool wasGrounded = IsGrounded;
			
			mGrounded = true;
			
			if (!wasGrounded && IsGrounded)
			{
				this.BroadcastMessage("OnGladiatorLand", this, SendMessageOptions.DontRequireReceiver);
				mIsLoopKicking = false;
				mGrndTicks = 3;
				mJumpTicks = 0;
			}
		}
		else if (c.collider.CompareTag("Wall"))
		{
			// A wall run starts only in single player or for the local fighter, only when
			// grounded, and uses the first contact normal.
			if ((DDGame.Inst && DDGame.Inst.IsSinglePlayer) || this == MatchMgr.Inst.Local.gladiator)
			{
				if (IsGrounded)
					StartWallRun(c.contacts[0].normal);
			}
		}
	}
	
	void OnCollisionExit(Collision c)
	{
		if (c.collider.CompareTag("Floor"))
		{
			mGrounded = false;
		}
	}
	
	/// <summary>
	/// The body is moved kinematically 1.5 units along the tangent over about 0.25 s, independent
	/// of frame rate: at 60 fps that is 0.1 per frame for 15 frames. The fighter is then launched
	/// off the wall, with x from the normal's sign and y from jumpImpulse. mIsWallJumping clears
	/// one frame after the launch.
	/// </summary>
	System.Collections.IEnumerator DoWallJump()
	{
		mBody.isKinematic = true;
		
		Vector3 tangent = ((Root.position.x > 0 ? kRotateRight : kRotateLeft) * mWallRunNormal);
		float distance = 0;
		float duration = 0.25f;
		float climb = 1.5f;
		while (distance < climb)
		{
			float travelThisFrame = climb * Time.deltaTime / duration;
			distance += travelThisFrame;
			Root.position += travelThisFrame * tangent;
			yield return null;
		}
		
		mBody.isKinematic = false;
		mBody.velocity = new Vector3(repelImpulse * Mathf.Sign(mWallRunNormal.x), jumpImpulse, 0);
		mGrounded = false;
		mGrndTicks = 0;
		yield return null;
		mIsWallJumping = false;
		++mTimesJumped;
		
		this.BroadcastMessage("OnGladiatorWallRepel", this, SendMessageOptions.DontRequireReceiver);
	}
	
	void Update()
	{
		if (mCoolDown > 0) mCoolDown -= Time.deltaTime;
	
		if (IsCharging)
		{
			if (mCharge < 1)
			{
				// With chargeTime 4, full charge takes four seconds. The fully-charged message
				// fires on the frame mCharge passes 1, and the charge stops growing after that.
				mCharge += Time.deltaTime / chargeTime;
				if (mCharge > 1)
					this.BroadcastMessage("OnGladiatorFullyCharged", this, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			// The stun counts down only while not charging. When it runs out, a cool-down starts
			// unless the fighter is derezzed.
			if (IsStunned)
			{
				mStun -= Time.deltaTime;
				if (mStun < 0 && !IsDerezzed)
				{
					mCoolDown = coolDownAfterStunTime;
					this.BroadcastMessage("OnGladiatorReady", this, SendMessageOptions.DontRequireReceiver);
				}
			}
			else if (MatchMgr.Inst.IsPlaying && mDoAutoCharge)
				BeginCharging();
		}
	}
	
	/// <summary>
	/// Acceleration mode ignores mass. Under a Z lock the z part is dropped both from the body and
	/// from mAcceleration.
	/// </summary>
	void AddForce(Vector3 force)
	{
		if (mLockZ)
			force.z = 0;
		mBody.AddForce(force, ForceMode.Acceleration); 
		mAcceleration += force;
	}
	
	//-------------------------------------------------------------------
	// data
	//-------------------------------------------------------------------
	[HideInInspector]
	public DDGame.Side side;
	/// <summary>
	/// This is changed through RunInDirection, which broadcasts the change and applies the Z lock.
	/// </summary>
	public Direction direction;
	public FloorGeometry floor;
	/// <summary>
	/// This is the fraction of drained energy that is ignored. At 1, hits cost nothing.
	/// </summary>
	public float defense;
	
	Vector3 mForward;
	int mScore;
	
	Disc mDisc;
	GladiatorRig mRig;
	
	Transform mRoot;
	
	Rigidbody mBody;
	
	bool mGrounded;
	int mJumpTicks;
	
	/// <summary>
	/// -1 marks "not charging". mStun and mCoolDown below also use a value of zero or less for
	/// "off".
	/// </summary>
	float mCharge = -1;
	float mStun = -1;
	float mCoolDown = -1;
	float mEnergy = 1;
	/// <summary>
	/// Starting at 2 makes IsGrounded true for the first fixed steps, before any floor contact is
	/// reported.
	/// </summary>
	int mGrndTicks = 2;

	float mForwardDegreesXZ;
	Vector3 mStrafingDirection;
	float mStrafingNorm;
	Vector3 mWallRunNormal = Vector3.zero;
	Vector3 mStrikeDirection;
	bool mIsLoopKicking = false;
	bool mIsWallJumping = false;
	
	float mSpeed;
	float mDischarge;
	
	bool mShotBlockingAbility;
	bool mDoAutoCharge = true;
	
	/// <summary>
	/// These are the snapshot time and the two positions that Position blends between.
	/// </summary>
	float mLastSimTime;
	Vector3 mPrevPosition = Vector3.zero;
	Vector3 mNextPosition = Vector3.zero;
	
	bool mLockZ;
	
	PowerUp.Type mOnDeckPowerUp = PowerUp.Type.None;
	PowerUp.Type mPowerUpInUse = PowerUp.Type.None;
	
	Vector3 mAcceleration = Vector3.zero;
	int mTimesGotHit;
	int mTimesGotStunned;
	int mTimesPowerUpsCollected;
	int mTimesJumped;
	int mTimesDeflectedADisc;
	int mTimesThrownDisc;
	int mTimesRicochet;
}
