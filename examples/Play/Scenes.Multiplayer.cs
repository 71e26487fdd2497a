// The multiplayer match's pieces: the platform's remote objects that MatchMgr spawns in a
// multiplayer match (network manager, dispatcher, remote input, scorekeepers, power-up spawner) as
// empty placeholders.
using UnityEngine;

public static partial class Scenes
{
	static void RegisterMultiplayer()
	{
		arenaMatch.remoteMgrPrefab = Host.Prefab("RemoteMgr");
		arenaMatch.remoteDispatcherPrefab = Host.Prefab("RemoteDispatcher");
		arenaMatch.remoteInputPrefab = Host.Prefab("RemoteInput");
		arenaMatch.remoteScoreKeeperPrefab = Host.Prefab("RemoteScorekeeper");
		arenaMatch.remotePowerUpSpawnerPrefab = Host.Prefab("RemotePowerUpSpawner");
	}
}
