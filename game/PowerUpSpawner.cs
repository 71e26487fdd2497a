/*
 * Tracks how many powerups are alive and places new ones on floor geometry. Spawn raises the count
 * and instantiates the container prefab at a floor position. Each powerup's trigger calls
 * OnPowerUpTrigger to lower the count, and MaxPowerUpReached compares the count with the limit.
 * Trigger finds a powerup by its instance id.
 */
using UnityEngine;

public class PowerUpSpawner : MonoBehaviour
{
	public FloorGeometry[] floors;
	public int maxConcurrentLocalPowerups = 3;
	public float minTimeBetweenSpawns = 5.0f;
	public float maxTimeBetweenSpawns = 15.0f;
	public float minSpawnDisplacement = .25f;
	public PowerUp powerUpContainerPrefab;
	public Transform[] powerUpPrefabs;
	public LocalPowerUpSpawner localSpawner;
	private int mPowerupCount;
	
	/// <summary>
	/// Replaces the prefab reference with the created instance, so StopLocalSpawning and
	/// LocalSpawner act on that instance.
	/// </summary>
	public void StartLocalSpawning()
	{
		localSpawner = (LocalPowerUpSpawner)Instantiate(localSpawner, transform.position, transform.rotation);
	}
	
	public void StopLocalSpawning()
	{
		localSpawner.EndSpawn();
	}
	
	public void Spawn(int id, PowerUp.Type type, int area, float uValue, float vValue)
	{	
		// A type without a prefab spawns nothing and leaves the count unchanged.
		Transform prefab = powerUpPrefabs[(int)type];
		
		if (prefab == null)
		{
			return;
		}
		
		++mPowerupCount;
		
		// Rotated to face opposite the local gladiator's forward direction.
		PowerUp p = (PowerUp)Instantiate(powerUpContainerPrefab, floors[area].PositionAt(uValue, vValue), Quaternion.LookRotation(-MatchMgr.Inst.Local.gladiator.Forward));		
		p.type = type;
		p.posePrefab = prefab;
		p.powerUpInstanceId = id;
		p.floor = area;
	}
	
	public void Trigger(int id)
	{
		// Scans every PowerUp in the scene and triggers the first with a matching id.
		foreach(PowerUp p in FindObjectsOfType(typeof(PowerUp)))
		{
			if(p.powerUpInstanceId == id) 
			{
				p.Trigger();
				break;
			}
		}
	}
	
	public void OnPowerUpTrigger(PowerUp p)
	{
		--mPowerupCount;
	}
	
	public bool MaxPowerUpReached
	{
		get
		{
			return mPowerupCount >= maxConcurrentLocalPowerups;
		}
	}
		
	public LocalPowerUpSpawner LocalSpawner
	{
		get
		{
			return localSpawner;
		}
	}
	
	private Vector3 GetSpawnPosition(int region, float u, float v)
	{
		Vector3 position = floors[region].PositionAt(u,v);
		
		if ((position - MatchMgr.Inst.forward.gladiator.Position).sqrMagnitude < minSpawnDisplacement * minSpawnDisplacement)
		{
			// When the point is too close to a gladiator, u moves by half a span and wraps past 1,
			// e.g. 0.7 becomes 0.2; the new point is not checked again.
			u += .5f;
			u = u > 1.0f? u - 1.0f : u;
			return floors[region].PositionAt(u,v);
		}
		
		if ((position - MatchMgr.Inst.reverse.gladiator.Position).sqrMagnitude < minSpawnDisplacement * minSpawnDisplacement)
		{
			u += .5f;
			u = u > 1.0f? u - 1.0f : u;
			return floors[region].PositionAt(u,v);
		}
		
		return position;
	}
}
