/*
 * Moves a disc between a gladiator's hand and a simulated flight. A throw detaches it from the
 * hand joint, then a coroutine advances a Sim each frame, raycasting against the disc geometry
 * layer and reflecting off walls until the ricochet budget runs out or the opponent is struck, or
 * homes on the opponent's torso. Trigger callbacks set mHasStruckPlayer, which the flight loop
 * reads after each frame; the disc then flies back and the owner grabs it. Start must run before
 * Grab, Throw or SetColor, since it fills the cached root, renderer and trail.
 */
using UnityEngine;
using System.Collections;

public class Disc : MonoBehaviour
{
	public Transform pose;

	private Transform mRoot;

	public Transform Root
	{
		get { return mRoot; }
	}

	[System.Serializable]
	public class Sim
	{
		public Vector3 position;
		public float speed;
		public Vector3 direction;
		
		/// <summary>
		/// Advances by speed * dt and returns the time left after a bounce, or 0 without one.
		/// Example: speed 10 and dt 0.1 give distance 1; a hit 0.4 away returns (1 - 0.4) * 0.1 =
		/// 0.06 seconds still to travel.
		/// </summary>
		public float ComputePosition(float dt)
		{
			float distance = this.speed * dt;
			RaycastHit hit;

			// Only colliders on the disc geometry layer stop or bounce the disc.
			if (Physics.Raycast(position, direction, out hit, distance, DDConstants.DiscGeometryLayer))
			{
				this.position = hit.point;
				// Mirrors the direction about the surface normal: direction (1,0,0) against normal
				// (-1,0,0) becomes (-1,0,0). The y part is then dropped so the disc stays level.
				this.direction -= 2 * Vector3.Dot(hit.normal, direction) * hit.normal;
				this.direction.y = 0;
				direction.Normalize();
				return (1f - hit.distance / distance) * dt;
			}
			else
			{
				position += distance * direction;
				return 0;
			}
		}
	}

	public Sim sim;

	private Vector3 mLocalRestPosition;
	private Quaternion mLocalRestRotation;

	private Gladiator mOwner;
	private Gladiator mOpponent;
	private Collider mOpponentCollider;
	private Renderer mRenderer;
	private TrailRenderer mTrail;

	private bool mHasStruckPlayer;

	private float mTargetHeight;
	private float mCharge;
	private Gladiator.StrikeResult mStrikeResult;

	public float TargetHeight
	{
		get { return mTargetHeight; }
	}

	public float Charge
	{
		get { return mCharge; }
	}

	public float dampTime = 0.02f;

    public Gladiator Owner
    {
        get
        {
            if (mOwner == null)
            {
                // Cached from the Gladiator on this object's root transform on first use.
                return mOwner = this.transform.root.GetComponent<Gladiator>();
            }
            return mOwner;
        }
    }

	public Gladiator Opponent
	{
		get
		{
			if (!mOpponent)
				return mOpponent = MatchMgr.Inst.OpponentOf(Owner);
			return mOpponent;
		}
	}

	public Collider OpponentCollider
	{
		get
		{
			if (!mOpponentCollider)
				return mOpponentCollider = Opponent.collider;
			return mOpponentCollider;
		}
	}

	public void Grab(Gladiator g)
	{
		// Skips the work when the disc already hangs from this gladiator's hand joint, so
		// OnDiscGrab is sent once per grab.
		if (mRoot.parent != g.Rig.handPropJoint)
		{
			SendMessage("OnDiscGrab", this, SendMessageOptions.DontRequireReceiver);

			pose.localPosition = mLocalRestPosition;
			pose.localRotation = mLocalRestRotation;

			mRoot.parent	  = g.Rig.handPropJoint;
			mRoot.localPosition = Vector3.zero;
			mRoot.localRotation = Quaternion.identity;
			
			mTrail.enabled = false;
		}
	}

	public int ricochetMax = 5;

	public void Throw(Gladiator g)
	{
		this.mCharge = g.Charge;

		DoThrow();

		// SimulateThrow fills sim through the ref parameter after DoThrow has detached the disc.
		g.SimulateThrow(ref sim, g.Charge);

		StartCoroutine(DoThrow(ricochetMax, 0, g));
	}

	public void Throw(Vector3 position, Vector3 vector, float dt, Gladiator g)
	{
		float magnitude = vector.magnitude;
		// Maps throw strength to a 0-1 charge: with impulses 10 and 30, a magnitude of 20 gives
		// 0.5; values outside the range clamp.
		mCharge = Mathf.InverseLerp(Owner.minThrowImpulse, Owner.maxThrowImpulse, magnitude);

		DoThrow();

		sim.position = position;
		sim.speed = magnitude;
		sim.direction = vector / sim.speed;

		// dt goes in as initialTime, so the first frame also covers that extra time.
		StartCoroutine(DoThrow(ricochetMax, dt, g));
	}

    public void RemoteHit()
    {
        if (!Owner.IsDiscInHand)
        {
            mHasStruckPlayer = true;
        }
    }

	private IEnumerator DoThrow(int ricochetCount, float initialTime, Gladiator g)
	{
		g.ResetRicochet();
		SendMessage("OnDiscFlying", this, SendMessageOptions.DontRequireReceiver);

		while (true)
		{
			float dt = Time.deltaTime + initialTime;
			initialTime = 0;

			// Homing moves straight toward the opponent's upper torso at sim speed, bypassing
			// raycasts and the ricochet count, unless the opponent will ignore the strike.
			if (g.InUsePowerUp == PowerUp.Type.HomingDisc && !Opponent.WillIgnoreStrike)
			{
				Vector3 del = Opponent.Rig.upperTorsoJoint.position - mRoot.position;
				float dist = this.sim.speed * Time.deltaTime;
				this.sim.position = mRoot.position += del.normalized * dist;
				mRoot.rotation = Quaternion.LookRotation(del);
				this.sim.direction = mRoot.forward;
				dt = -1f;
			}
			else
			{
				bool ricochetsSpent = false;
				// Each pass spends the time left after a bounce, so one frame can hold several
				// bounces; remainders of 1 ms or less are dropped. With ricochetMax 5 the flight
				// ends at the fifth bounce.
				while (dt > 1e-3)
				{
					dt = this.sim.ComputePosition(dt);
					if (dt > 0)
					{
						g.Ricochet();
						ricochetCount--;
						SendMessage("OnDiscRicochet", this, SendMessageOptions.DontRequireReceiver);
					}

					mRoot.position = sim.position;
					mRoot.rotation = Quaternion.LookRotation(sim.direction);

					if (ricochetCount == 0)
					{
						ricochetsSpent = true;
						break;
					}
				}
				if (ricochetsSpent) break;
			}

			yield return null;

			// Checked after the yield, once trigger callbacks for the moved disc have had a chance
			// to run.
			if (mHasStruckPlayer)
			{
				if (mStrikeResult == Gladiator.StrikeResult.Deflected)
				{
					SendMessage("OnDiscDeflect", this, SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					SendMessage("OnDiscHit", this, SendMessageOptions.DontRequireReceiver);
				}

				break;
			}
		}

		// The flight is over: the way home strikes nobody.
		mHasStruckPlayer = true;
		Vector3 delta = Owner.Rig.handPropJoint.position - mRoot.position;
		float distance = sim.speed * Time.deltaTime;
		// The hand joint is re-read every frame because the owner moves; the loop stops once the
		// hand is within one frame's step.
		while (delta.sqrMagnitude > distance * distance)
		{
			mRoot.position += delta.normalized * distance;
			mRoot.rotation = Quaternion.LookRotation(delta);

			yield return null;

			delta = Owner.Rig.handPropJoint.position - mRoot.position;
			distance = sim.speed * Time.deltaTime;
		}

		Owner.GrabDisc();
	}

    private void OnTriggerEnter(Collider c)
    {
        if (Owner && c == OpponentCollider && !mHasStruckPlayer)
        {
            TryStrike();
        }
    }

	private void OnTriggerStay(Collider c)
	{
		// Retries while still overlapping until a strike is not Ignored.
		if (Owner && c == OpponentCollider && !mHasStruckPlayer)
		{
			TryStrike();
		}
	}

	private void TryStrike()
	{
		// Ignored leaves the flag clear so OnTriggerStay tries again on the next physics step; any
		// other result ends the flight.
		mStrikeResult = Opponent.TryStrike(sim.direction, mCharge);
		if (mStrikeResult != Gladiator.StrikeResult.Ignored)
		{
			mHasStruckPlayer = true;
		}
	}

	public void SetColor(Color c)
	{
		mRenderer.sharedMaterial.SetColor("_GlowColor", c);
		
		// The local gladiator's trail turns white when CustomizationMgr.Inst.isBlackGuard is set.
		if (Owner == MatchMgr.Inst.Local.gladiator && CustomizationMgr.Inst.isBlackGuard)
		{
			mTrail.sharedMaterial.SetColor("_TintColor", Color.white);
		}
		else
		{
			mTrail.sharedMaterial.SetColor("_TintColor", c);
		}
	}

	private void Start()
	{
		mRoot = this.transform;
		
		mTargetHeight = mRoot.position.y;

		mLocalRestPosition = pose.localPosition;
		mLocalRestRotation = pose.localRotation;

		mRenderer = pose.GetComponent<MeshRenderer>();
		// Copies both materials so SetColor tints this disc only, not others sharing the asset.
		mRenderer.sharedMaterial = new Material(mRenderer.sharedMaterial);

		mTrail = GetComponentInChildren<TrailRenderer>();
		mTrail.sharedMaterial = new Material(mTrail.sharedMaterial);
		mTrail.enabled = false;
	}

	private void OnDestroy()
	{
		// The per-disc material copies made in Start go with the disc.
		if (mRenderer != null)
		{
			Destroy(mRenderer.sharedMaterial);
			Destroy(mTrail.sharedMaterial);
		}
	}

	private void DoThrow()
	{
		mRoot.parent = null;
		
		pose.localPosition = Vector3.zero;
		// In flight the pose is zeroed and turned -90 degrees about X; Grab restores the saved
		// rest pose.
		pose.localRotation = Quaternion.Euler(-90, 0, 0);

		mTrail.enabled = true;

		// Re-arms strikes for the new flight.
		mHasStruckPlayer = false;
	}
}
