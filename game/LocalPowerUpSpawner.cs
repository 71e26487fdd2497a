using UnityEngine;

/**
 *	@class LocalPowerUpSpawner
 *	@brief This manages locally simulated random power-up spawning with weights on the GladiatorAI
 */
public class LocalPowerUpSpawner : MonoBehaviour
{
	public DDServerConstants serverConstants;

	bool	mDoSpawn = true;
	float 	mNextSpawnTime = 0;
	float 	mCurrTime = 0;
	int[]	mDurationTable;
	
	int[] mPowerUpDistribution;	//stochastic power up heuristic
	int mWeightSum = 0;			//weight distribution sum
	int mPowerUpRunningCount = 0;

	GladiatorAI.SpawnFrequencies spawnData; //the tunable difficulty settings

	public int Duration(int type)
	{
		return mDurationTable[type];
	}

	/**
	 *	@brief This starts up the powerup spawning
	 */
	public void Spawn()
	{
		mDoSpawn = true;

		mCurrTime = Time.realtimeSinceStartup;
		mNextSpawnTime = mCurrTime + Random.Range(spawnData.spawnTimeMin, spawnData.spawnTimeMax);
		mPowerUpDistribution = spawnData.Distribution();

		// mWeightSum is never reset, so calling Spawn again adds the weights on top of the
		// previous sum.
		for (int i = 0; i < mPowerUpDistribution.Length; ++i) { mWeightSum += mPowerUpDistribution[i]; }
	}

	/**
	 *	@brief This stops power up spawning
	 */
	public void EndSpawn() { mDoSpawn = false; }

	void FixedUpdate()
	{
		if (!mDoSpawn) { return; }

		// mCurrTime advances by deltaTime while the schedule is reset from realtime, so the two
		// clocks are mixed between resets.
		if (
			mCurrTime >= mNextSpawnTime &&
			!MatchMgr.Inst.Spawner.MaxPowerUpReached)
		{
			SpawnPowerUp();
			mCurrTime = Time.realtimeSinceStartup;
			mNextSpawnTime = mCurrTime + 
				Random.Range(serverConstants.powerupSpawnFrequencyMin, serverConstants.powerupSpawnFrequencyMax);
		}

		mCurrTime += Time.deltaTime;
	}

	void SpawnPowerUp()
	{
		if (mWeightSum == 0) { return; }
		
		// Weighted pick: with weights {2,0,3} and a roll of 3, index 0 is skipped (3-2=1), index 1
		// is skipped (1-0=1), and index 2 is chosen.
		int roll = Random.Range(0, mWeightSum);
		
		int type = 0;
		for (int i = 0; i < mPowerUpDistribution.Length; ++i) {

			if (roll < mPowerUpDistribution[i]) { type = i; break; }
			roll -= mPowerUpDistribution[i];
		}

		MatchMgr.Inst.Spawner.Spawn(
			mPowerUpRunningCount++,
			(PowerUp.Type) type,
			Random.Range(0, 3),
			Random.value,
			Random.value
		);
	}

	void Start()
	{
		mPowerUpRunningCount = 0;
		// The order must match the PowerUp.Type indices that Duration is looked up with.
		mDurationTable = new int[] {
			serverConstants.powerUpGainScoreDuration,
			serverConstants.powerUpGainHealthDuration,
			serverConstants.powerUpSuperShotDuration,
			serverConstants.powerUpAccelShotDuration,
			serverConstants.powerUpShotBlockDuration,
			serverConstants.powerUpHomingDiscDuration
		};

		//read frequency data from ai prefab
		spawnData = MatchMgr.Inst.Remote.gladiator.GetComponentInChildren<GladiatorAI>().singlePlayerSpawnData;

		Spawn(); //activate powerup spawning
	}
}
