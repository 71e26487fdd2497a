using UnityEngine;

/// <summary>
/// Frame-rate independent easing: easing is the share of the remaining distance covered in one
/// second, so 0.9 closes 90% of the gap each second at any frame rate. dt defaults to
/// Time.deltaTime.
/// </summary>
public static class Ease
{
	/// <summary>
	/// The share covered in dt seconds at a per-second rate: 1 - (1 - rate)^dt, rate clamped to 0..1.
	/// </summary>
	public static float AdjustRate(float rate, float dt)
	{
		return 1 - (float)System.Math.Pow(1 - Mathf.Clamp01(rate), dt);
	}

	public static float Towards(float current, float target, float easing)
	{
		return Towards(current, target, easing, Time.deltaTime);
	}

	public static float Towards(float current, float target, float easing, float dt)
	{
		return Mathf.Lerp(current, target, AdjustRate(easing, dt));
	}

	public static Vector3 Towards(Vector3 current, Vector3 target, float easing)
	{
		return Towards(current, target, easing, Time.deltaTime);
	}

	public static Vector3 Towards(Vector3 current, Vector3 target, float easing, float dt)
	{
		return Vector3.Lerp(current, target, AdjustRate(easing, dt));
	}

	public static Quaternion Towards(Quaternion current, Quaternion target, float easing)
	{
		return Towards(current, target, easing, Time.deltaTime);
	}

	public static Quaternion Towards(Quaternion current, Quaternion target, float easing, float dt)
	{
		return Quaternion.Slerp(current, target, AdjustRate(easing, dt));
	}

	/// <summary>
	/// Moves and turns current towards the target's world pose.
	/// </summary>
	public static void Towards(ref Transform current, Transform target, float easing, float dt)
	{
		current.position = Towards(current.position, target.position, easing, dt);
		current.rotation = Towards(current.rotation, target.rotation, easing, dt);
	}
}
