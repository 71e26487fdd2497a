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
	
	private AnimationState t;
	private float lookWeight = 1;
	private float twistWeight = 1;
	private Quaternion targetRotation;
	
	public virtual void DoStart(GladiatorFX fx)
	{
		// Reuse the pose state if this clip was already added; otherwise create it, limited to the
		// upper torso.
		t = fx.pose[clip.name];
		if (t == null)
		{
			t = fx.InitClip(clip);
			t.AddMixingTransform(fx.gladiator.Rig.upperTorsoJoint);
		}
		t.enabled = true;
		t.weight = 0;
		t.time = 0;
	}
	
	public virtual void DoThrow(GladiatorFX fx)
	{
		t.time = chargeTime;
		t.weight = weight;
	}
	
	public virtual void DoUpdate(GladiatorFX fx)
	{
		// The base default is normal charging.
		if (fx.gladiator.IsCharging)
		{
			// Charge up until the maximum is reached.
			t.weight = Mathf.Min(t.weight + weight * Time.deltaTime / chargeTime, weight);
			// With weight 10 and chargeTime 0.25, weight rises 40 per second and fills at the same
			// moment the pose time does.
			t.time = Mathf.Min(t.time + Time.deltaTime, chargeTime);
		}
		else
		{
			// Release to zero out over time.
			t.time += Time.deltaTime;
			// From 0.85 s before the clip end, time holds there while weight falls 10 per second;
			// below zero the effect destroys itself.
			if (t.time > t.length - 0.85f)
			{
				// Drop weight back down to minimum
				t.time = t.length - 0.85f;
				t.weight -= 10 * Time.deltaTime;
				if (t.weight < 0)
					Dispose();
			}
			else if (t.weight < 5)
				t.weight = Mathf.Min(t.weight + 5 * Time.deltaTime, 5);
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
		// Each spine joint gets a growing share of the twist, so the last joint reaches twistBias
		// times twistWeight.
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
		
		// Look fades along with the spine twist, so the head never turns once the twist is gone.
		lookWeight *= twistWeight;

		if (lookWeight > 0)
		{
			rig.neckJoint.rotation = Quaternion.Slerp(rig.neckJoint.rotation, targetRotation, lookWeight);
			rig.headJoint.rotation = Quaternion.Slerp(rig.headJoint.rotation, targetRotation, lookWeight);
		}
	}

	public virtual void Dispose()
	{
		t.enabled = false;
		Destroy(gameObject);
	}
	
	public virtual void Main() {}
}
