/*
 * Holds tuning numbers as a ScriptableObject asset: score gains per action, health drains, shot
 * discharge ranges, health regain, power-up limits, spawn weights, durations and point values, and
 * points for dodges.
 */
using UnityEngine;

[System.Serializable]
public class DDServerConstants : ScriptableObject
{
	public int stunScoreGain;
	public int smackScoreGain;
	public int discDeflectScoreGain;

	public int accelShotScoreGain;
	public int superShotScoreGain;

	public float stunHealthDrain;
	public float smackHealthDrain;
	/// <summary>
	/// Discharge settings come in min/max pairs, one pair for normal shots and one for accelerated
	/// shots.
	/// </summary>
	public float normalMinDischarge;
	public float normalMaxDischarge;
	public float accelMinDischarge;
	public float accelMaxDischarge;
	public float regainHealth;

	public int maxPowerUps;
	public int numPowerupTypes;
	public int numPowerupAreas;
	
	public int spawnFrequencyType1; // Score
	public int spawnFrequencyType2; // Gain
	public int spawnFrequencyType3; // SuperShot
	public int spawnFrequencyType4; // AccelShot
	public int spawnFrequencyType5; // ShotBlock
	
	public int shotBlockEventDuration;
	public int powerUpGainScoreDuration;
	public int powerUpGainHealthDuration;
	public int powerUpSuperShotDuration;
	public int powerUpAccelShotDuration;
	public int powerUpShotBlockDuration;
	public int powerUpHomingDiscDuration;

	public int powerupSpawnFrequencyMin;
	public int powerupSpawnFrequencyMax;
	public int powerupGainScorePoints;
	public int powerupGainHealthScorePoints;
	public int powerupSuperShotPoints;
	public int powerupAccelShotPoints;
	public int powerupShotBlockPoints;
	public int powerupHomingDiscPoints;

	public int dodgeWallJumpPoints;
	public int dodgeLoopKickPoints;
}
