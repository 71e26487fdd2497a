using UnityEngine;

/**
 *	@class GladiatorAI
 *	@brief This is an intelligence model that manages abstract ai 'capabilities' and for
 *	single-player spawning frequency for game entity classes
 */
public class GladiatorAI : MonoBehaviour
{
	#region subclasses

	/**
	 *	@brief Range of [0,1] values; trafficks in normalized pdf parameterization
	 */
	[System.Serializable]
	public class Range
	{
		public float min;
		public float max = 1;

		/// <summary>
		/// Returns a value in [min, max); when min equals max that value is returned every time,
		/// and the defaults give [0,1).
		/// </summary>
		public float PickRandom() { return Random.Range(min, max); }
	}

	/**
	 *	@brief This encapsulates tendencies for AI 'action' capabilities
	 *	@var jumpTimeRange A range of times representing the random picks to jump whilst the AI has a disc
	 *	@var loopKickTimeRange A range of times representing the random picks to jump whilst the AI loop kicks
	 *	@var doesLoopKicks A flag indicating if the AI opponent loop kicks randomly at all (ala difficulty)
	 *	@var chargeAmountRange A range of magnitudes representing the random picks of charging target when triggering
	 */
	[System.Serializable]
	public class ActionData
	{
		public Range			jumpTimeRange;
		public Range			loopKickTimeRange;
		public bool			doesLoopKicks = true;
		public Range			chargeAmountRange;
	}

	/**
	 *	@brief This encapsulates tendencies for AI movement
	 *	@var signalX A horizontal perlin noise descriptor that AI will use to traverse side to side
	 *	@var signalZ A vertical perlin noise descriptor that AI will use to traverse forward and back
	 *	@var moveTimeRange A range of times representing the random picks of how long the AI moves around
	 *	@var pauseTimeRange A range of times representing the random picks of how long the AI is idle
	 *	@var abstractReticleRadius This is the play area on the floor that the AI will occupy.
	 *	It is a radius of tension that pulls the AI around the play area while it chooses its exact position
	 *	@var accelerationScale This is the scale applied on acceleration when AI runs
	 *	@var topSpeedScale This is the scale applied on the maximum achievable speed when AI runs
	 *	@var coverageX This is another perlin noise based descriptor of the play area that AI is most likely to cover.
	 *	The idea is that in some cases we want the AI to occupy the full area and other times we use this to limit
	 *	the coverage, whether stylistic, balance related or otherwise.
	 */
	[System.Serializable]
	public class MovementData
	{
		public Noise	signalX;
		public Noise	signalZ;
		public Range		moveTimeRange;
		public Range		pauseTimeRange;
		public float		abstractReticleRadius = 0.1f;
		public float		accelerationScale = 1;
		public float		topSpeedScale = 1;
		public float		coverageX = 1;

		/**
		 *	@brief	This is the square of the abstract reticle radius
		 */
		public float AbstractReticleRadiusSqr { get { return abstractReticleRadius * abstractReticleRadius; } }
	}

	/**
	 *	@brief This encapsulates in-game stats with respect to the AI
	 *	@var defense The defense stat score of the AI
	 *	@var aimForPowerUpProbability The probability between 0 and 1 that the AI will take the opportunistic
	 *	shooting opportunity when a powerup is present
	 *	@var accuracy This gauges how accurately the AI will fire; the lower the value is, the worse the
	 *	aim will be.
	 */
	[System.Serializable]
	public class StatData
	{
		public float defense;
		public float aimForPowerUpProbability;
		public float accuracy;
	}

	/**
	 *	@brief SpawnFrequencies offers designer with runtime tweakability for powerups in single-player
	 *	@var spawnTimeMin The minimum period for powerup spawning
	 *	@var spawnTimeMax The maximum period for powerup spawning
	 */
	[System.Serializable]
	public class SpawnFrequencies
	{
		public int spawnTimeMin;
		public int spawnTimeMax;
		public int scoreGain;
		public int healthGain;
		public int accelShot;
		public int doubleDamage;
		public int shotBlock;
		public int homingDisc;

		/**
		 *	@brief The instantaneous distribution of possible powerups
		 */
		public int[] Distribution()
		{
			// The homing weight is only included when that customization is on, so the returned
			// array has five or six entries and its index is the power-up type.
			if (CustomizationMgr.Inst.homingDisc) {
				return new int[] {
					scoreGain,
					healthGain,
					accelShot,
					doubleDamage,
					shotBlock,
					homingDisc
				};
			}
			else {
				return new int[] {
					scoreGain,
					healthGain,
					accelShot,
					doubleDamage,
					shotBlock
				};
			}
		}
	}

	#endregion

	#region member data

	public ActionData			action;
	public MovementData			movement;
	public StatData			stats;
	public SpawnFrequencies	singlePlayerSpawnData;

	Gladiator			mGladiator;

	bool				mIsPaused = true;
	float				mSignalTime;
	float				mPauseMoveCntdwn;
	float				mJumpCntdwn;
	float				mChargeTarget;

	Vector3				mRandomDirection;
	Vector3				mMinRandomDirection;
	Vector3				mMaxRandomDirection;

	#endregion

	#region member functions

	void Start()
	{
		// Assumes this AI sits under a root that carries a Gladiator; Start fails on the first
		// access if it does not.
		mGladiator = transform.root.GetComponent<Gladiator>();

		// Scales are multiplied into the gladiator's own fields, so starting this component twice
		// on one gladiator compounds them.
		mGladiator.topSpeed *= movement.topSpeedScale;
		mGladiator.runningAcceleration *= movement.accelerationScale;
		mGladiator.defense = stats.defense;
 
		mPauseMoveCntdwn = movement.pauseTimeRange.PickRandom();
		mJumpCntdwn = action.jumpTimeRange.PickRandom();
		mChargeTarget = action.chargeAmountRange.PickRandom();

		// Throw directions are later slerped between these two bounds, so they must be taken
		// before any direction is picked.
		mMinRandomDirection = mGladiator.ComputeMinChargingDirection();
		mMaxRandomDirection = mGladiator.ComputeMaxChargingDirection();

		PickRandomDirection();
	}

	void Update()
	{
		// While stunned, every countdown freezes along with movement, jumping and throwing.
		if (mGladiator.IsStunned) { return; }

		float dt = Time.deltaTime; 

		//pause movement when count down hits zero
		mPauseMoveCntdwn -= dt;
		// Flips between moving and idle; each phase length comes from its own range, so a
		// zero-width range makes the phase flip every frame.
		if (mPauseMoveCntdwn < 0) {
			mIsPaused = !mIsPaused;

			Range range = mIsPaused ? movement.pauseTimeRange : movement.moveTimeRange;
			mPauseMoveCntdwn = range.PickRandom();
		}
		
		//only move signal time pointer during non-paused state
		if (!mIsPaused) { mSignalTime += dt; }

		//run to the ergonomic biodynamically optimal position
		Vector3 toTarget = ComputeTargetPosition() - mGladiator.Position;
		// Inside the reticle radius the AI stops, which keeps it from jittering around an exact
		// point.
		if (toTarget.sqrMagnitude < movement.AbstractReticleRadiusSqr) {
			mGladiator.StopRunning();
		} else {
			mGladiator.RunInDirection(toTarget);
		}

		//jump often if you have the disc!
		mJumpCntdwn -= dt;
		if (mJumpCntdwn < 0) {
			// Without the disc it only jumps when loop kicks are enabled, yet the countdown is
			// always reset from the range that matches its disc state.
			if (mGladiator.IsDiscInHand || action.doesLoopKicks) {
				mGladiator.Jump();
			}
			
			Range range = mGladiator.IsDiscInHand ? action.jumpTimeRange : action.loopKickTimeRange;
			mJumpCntdwn = range.PickRandom();
		}

		//throw that bastard! AI throws just over the center of the floor
		//no visible dragging right now
		if (mGladiator.IsCharging && (mGladiator.Charge > mChargeTarget)) {
			// Accuracy is the slerp weight: 0 throws in the random direction, 1 throws straight
			// along the firing solution, and 0.5 lands halfway between them.
			mGladiator.ChargeInDirection(Vector3.Slerp(mRandomDirection, ComputeFiringSolution(), stats.accuracy));
			mGladiator.Throw(true);
			
			// A new random direction is taken after every throw, so consecutive misses point in
			// different directions.
			PickRandomDirection(); //avoid diagonals

			mChargeTarget = action.chargeAmountRange.PickRandom();
		}
	}

	//computed from perlin noise signal and the playable play area
	Vector3 ComputeTargetPosition()
	{
		// Perlin output in [-1,1] is mapped to [0,1]; for example, a value of 0.2 becomes 0.6
		// before coverageX scales the X coordinate down.
		return mGladiator.floor.PositionAt(
			movement.coverageX * 0.5f * (movement.signalX.Perlin(mSignalTime) + 1),
			0.5f * (movement.signalZ.Perlin(mSignalTime) + 1)
		);
	}

	void PickRandomDirection()
	{
		mRandomDirection = Vector3.Slerp(mMinRandomDirection, mMaxRandomDirection, Random.value);
	}

	Vector3 ComputeFiringSolution()
	{
		PowerUp powerup = FindObjectOfType(typeof(PowerUp)) as PowerUp;
		Vector3 targetPosition;

		if (powerup && (stats.aimForPowerUpProbability > Random.value)) {
			targetPosition = powerup.transform.position;
		} else {
			Gladiator opponent = MatchMgr.Inst.OpponentOf(mGladiator);

			float impulse = mGladiator.ComputeThrowImpulse();
			float distance = (opponent.Position - mGladiator.Position).magnitude;
			// Leads the target by travel time as distance over impulse; for example, 10 units at
			// impulse 20 aims 0.5 s ahead of the opponent's current velocity.
			float time = distance / impulse;

			targetPosition = opponent.Position + opponent.Body.velocity * time;
		}
		// Direction is measured from the owned disc, not the body, and flattened onto the XZ
		// plane.
		return (targetPosition - mGladiator.OwnedDisc.Root.position).NormXZ();
	}

	#endregion
}
