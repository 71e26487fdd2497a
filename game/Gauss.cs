using UnityEngine;

public static class Gauss
{
	const float Steepness = 10;

	/// <summary>
	/// A logistic S curve centred on 0.5 and rescaled so 0 gives exactly 0 and 1 gives exactly 1;
	/// for example 0.25 gives about 0.07 and 0.5 gives 0.5.
	/// </summary>
	public static float NormalizedLogisticCurve(float x)
	{
		float low = Logistic(0);
		return (Logistic(x) - low) / (Logistic(1) - low);
	}

	static float Logistic(float x)
	{
		return 1 / (1 + Mathf.Exp(-Steepness * (x - 0.5f)));
	}
}
