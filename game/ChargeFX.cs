/*
 * Drives the charge pose for one throw; DoStart must run first, since it sets the pose state the
 * other calls change. Charging ramps the clip on the upper torso, release fades it until the
 * object destroys itself, and the spine twist target set before late update is reused afterward
 * for neck and head.
 */
using UnityEngine;

[System.Serializable]
public class ChargeFX : MonoBehaviour
{
	// The clip used for the purposes of pose blending.
	public AnimationClip clip;
	
	// How much it should bias toward twisting as opposed to weightlifting? (0 to 1)
	public float twistBias;
	
	// Time for a full charge.
	public float chargeTime;

	// Desired weight.
	public float weight;
	
	public ChargeFX()
	{
		twistBias = 1;
		chargeTime = 0.25f;
		weight = 10;
	}
	
	private AnimationState poseState;
	private float lookWeight = 1;
	private float twistWeight = 1;
	private Quaternion targetRotation;
	
	public virtual void DoStart(GladiatorFX fx)
	{
		poseState = fx.pose[clip.name];
		if (poseState == null)
		{
			poseState = fx.InitClip(clip);
			poseState.AddMixingTransform(fx.gladiator.Rig.upperTorsoJoint);
		}
		poseState.enabled = true;
		poseState.weight = 0;
		poseState.time = 0;
	}
	
	public virtual void DoThrow(GladiatorFX fx)
	{
		poseState.time = chargeTime;
		poseState.weight = weight;
	}
	
	/// <summary>
	/// While charging, weight rises at weight/chargeTime per second, so with defaults 10/0.25 = 40
	/// per second it reaches the cap of 10 in 0.25 seconds, and time stops at chargeTime.
	/// </summary>
	public virtual void DoUpdate(GladiatorFX fx)
	{
		// The base default is normal charging.
		if (fx.gladiator.IsCharging)
		{
			// Charge up until the maximum is reached.
			poseState.weight = Mathf.Min(poseState.weight + weight * Time.deltaTime / chargeTime, weight);
			poseState.time = Mathf.Min(poseState.time + Time.deltaTime, chargeTime);
		}
		else
		{
			// Release to zero out over time.
			poseState.time += Time.deltaTime;
			// After release, time runs until 0.85 seconds before the clip's end and holds there
			// while weight drops 10 per second; once below zero the effect is disposed.
			if (poseState.time > poseState.length - 0.85f)
			{
				// Drop weight back down to minimum
				poseState.time = poseState.length - 0.85f;
				poseState.weight -= 10 * Time.deltaTime;
				if (poseState.weight < 0)
					Dispose();
			}
			else if (poseState.weight < 5)
				poseState.weight = Mathf.Min(poseState.weight + 5 * Time.deltaTime, 5);
		}
	}

	public virtual void BeforeLateUpdate(GladiatorFX fx)
	{
		targetRotation = Quaternion.LookRotation(fx.gladiator.StrafingDirection);
		
		if (fx.gladiator.IsCharging)
			twistWeight = 1;
		else
			twistWeight -= 4*Time.deltaTime;

		var rig = fx.gladiator.Rig;
		// The twist is split over the spine joints and accumulates, so with four joints and full
		// twist the blend factors are 0.25, 0.5, 0.75 and 1 before twistBias.
		float deltaTwist = twistWeight / fx.gladiator.Rig.spineJoints.Length;
		
		Quaternion normRot = Quaternion.Slerp(Quaternion.identity,targetRotation,deltaTwist);
		float totalRot = 0;
		
		for (int i = 0; i < rig.spineJoints.Length; i++)
		{			
			totalRot += deltaTwist;
			rig.spineJoints[i].rotation = Quaternion.Slerp(rig.spineJoints[i].rotation, targetRotation, twistBias * totalRot);			
		}
	}

	public virtual void AfterLateUpdate(GladiatorFX fx)
	{
		GladiatorRig rig = fx.gladiator.Rig;
		
		if (fx.gladiator.IsCharging)
			lookWeight = 1;
		else
			lookWeight = Mathf.Max(lookWeight - Time.deltaTime/2f, 0);
		
		lookWeight *= twistWeight;

		if (lookWeight > 0)
		{
			rig.neckJoint.rotation = Quaternion.Slerp(rig.neckJoint.rotation, targetRotation, lookWeight);
			rig.headJoint.rotation = Quaternion.Slerp(rig.headJoint.rotation, targetRotation, lookWeight);
		}
	}

	public virtual void Dispose()
	{
		poseState.enabled = false;
		Destroy(gameObject);
	}
	
	public virtual void Main() {}
}
