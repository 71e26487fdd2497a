using UnityEngine;

/// <summary>
/// 1-D gradient (Perlin) noise: a smooth random signal. Every whole step of t * frequency gets a
/// random slope from seed and the value there is 0; the same t and seed always give the same value.
/// </summary>
[System.Serializable]
public class Noise
{
	public float frequency = 1;
	public int seed;

	/// <summary>
	/// A value in [-1, 1].
	/// </summary>
	public float Perlin(float t)
	{
		t *= frequency;
		int i = Mathf.FloorToInt(t);
		float f = t - i;
		float u = f * f * f * (f * (f * 6 - 15) + 10);
		// With slopes in [-1, 1] the blend stays within [-0.5, 0.5], so it is doubled.
		return 2 * Mathf.Lerp(Slope(i) * f, Slope(i + 1) * (f - 1), u);
	}

	float Slope(int i)
	{
		unchecked
		{
			uint h = (uint)i * 374761393u + (uint)seed * 668265263u;
			h = (h ^ (h >> 13)) * 1274126177u;
			h ^= h >> 16;
			return (h & 0xffff) / 32767.5f - 1;
		}
	}
}
