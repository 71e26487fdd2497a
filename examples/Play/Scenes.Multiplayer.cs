// The multiplayer match's pieces: the platform's remote objects that MatchMgr spawns in a
// multiplayer match (network manager, dispatcher, remote input, scorekeepers, power-up spawner) as
// empty placeholders, and the opponent selection screen (OpponentUI), which no menu state opens.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	public static AnimationFX OpponentScreen;

	static void RegisterMultiplayer()
	{
		arenaMatch.remoteMgrPrefab = Host.Prefab("RemoteMgr");
		arenaMatch.remoteDispatcherPrefab = Host.Prefab("RemoteDispatcher");
		arenaMatch.remoteInputPrefab = Host.Prefab("RemoteInput");
		arenaMatch.remoteScoreKeeperPrefab = Host.Prefab("RemoteScorekeeper");
		arenaMatch.remotePowerUpSpawnerPrefab = Host.Prefab("RemotePowerUpSpawner");

		var opponent = Make.Ui<OpponentUI>("opponent", 2, "Btn_OpponentSelected", "Btn_Opponent1", "Btn_Opponent2", "Btn_Opponent3",
			"Btn_Opponent4", "BtnTxt_Opponent2Locked", "BtnTxt_Opponent3Locked", "BtnTxt_Opponent4Locked", "Txt_OpponentTitle",
			"Txt_OpponentDescription", "Txt_EasyDifficulty", "Btn_BackArrow", "BtnTxt_BackArrow", "Btn_Go");
		opponent.opponentImages = Enumerable.Range(1, 4).Select(i => new Texture2D(1, 1) { name = "Opponent" + i }).ToArray();
		opponent.frameSteps = new[] { 1.5f, 1.6f, 1.7f, 1.8f };
		MenuArt(opponent, "Btn_OpponentSelected");
		OpponentScreen = MenuDepth(opponent, 0);
	}
}
