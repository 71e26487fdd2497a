using System.Linq;
using UnityEngine;
using Xunit;

public class MultiplayerTests
{
	static T Find<T>() where T : Object { return (T)Object.FindObjectOfType(typeof(T)); }
	static string State() { return Find<MainMenuUI>().State(); }
	static MultiplayerPlatform Hub { get { return (MultiplayerPlatform)CyteraMgr.Inst; } }
	static AnimationFX Lobby { get { return Find<PublicLobbyUI>().GetComponent<AnimationFX>(); } }

	// Boots with the multiplayer hub and walks the menu to the mode screen.
	static void ToMode(float connectSeconds, float matchSeconds)
	{
		Run.Start("--editor", "--multiplayer");
		Hub.connectSeconds = connectSeconds;
		Hub.matchSeconds = matchSeconds;
		Run.Do("wait 3s", "click Btn_Play", "wait 2", "click Btn_Go", "wait 2", "click Btn_MouseBG", "wait 2", "click Btn_Go", "wait 2");
		Assert.Equal("mode", State());
	}

	// J25: Play Now buffers until the main lobby, the lobby finds a contender, the match loads
	// with the opponent shown in the menu, and the arena runs in multiplayer mode; play again goes
	// back to the lobby.
	[Fact]
	public void PlayNowReachesAMultiplayerArena()
	{
		ToMode(10, 3);
		Run.Do("click Btn_PlayNow", "wait 2");
		Assert.True(BufferingUI.IsOpen);
		Assert.Null(Find<PublicLobbyUI>());
		Run.Do("wait 8s");
		Assert.False(BufferingUI.IsOpen);
		Assert.Equal("otherUser", State());
		Assert.Equal(CyteraMgr.State.InPublicLobby, Hub.CurrentStateId);
		Assert.Equal("User", Lobby["Txt_Username"].Text);
		Assert.False(Lobby["Txt_Contender"].enabled);

		Run.Do("wait 3.5s");
		Assert.True(Hub.HasMatch);
		Assert.Equal("Rival", Lobby["Txt_Contender"].Text);
		Assert.False(Lobby["Btn_BackArrow"].enabled);
		Assert.True(DDGame.Inst.IsMultiPlayer);
		Assert.True(DDGame.Inst.ReadyToShowOpponent);
		Transform spot = Find<MainMenuFX>().remoteRoot;
		Assert.Contains(Object.FindObjectsOfType(typeof(GladiatorRig)).Cast<GladiatorRig>(), r => r.transform.position == spot.position);

		Run.Do("wait 6s");
		Assert.Equal(CyteraMgr.State.InGame, Hub.CurrentStateId);
		Assert.Equal("DiscArena", Application.loadedLevelName);
		Run.Do("wait 5s");
		MatchMgr match = MatchMgr.Inst;
		Assert.True(match.IsPlaying);
		Assert.Same(match.reverse, match.Local);
		Assert.Contains(Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>(),
			g => g.name == "RemoteInput(Clone)" && g.transform.parent == match.Remote.gladiator.Root);
		Assert.Null(Find<GladiatorAI>());
		Assert.Equal("Rival", Find<HudUI>().GetComponent<AnimationFX>()["Txt_OpponentPlayerName"].Text);

		match.SetWinner(match.Local.gladiator);
		Run.Do("wait 8s");
		Assert.NotNull(Find<ResultsUI>());
		Run.Do("click Btn_Continue", "wait 2s");
		Assert.Equal("DiscMainMenu", Application.loadedLevelName);
		Assert.Equal("otherUser", State());
		Assert.Equal(CyteraMgr.State.InPublicLobby, Hub.CurrentStateId);
		Assert.False(Hub.HasMatch);
	}

	// Waiting without a match: the single-player offer after 10 s, the keep-waiting confirm after
	// 20 s (Yes waits on, No goes back to the mode screen); the back arrow leaves the lobby; the
	// offer starts a single-player match.
	[Fact]
	public void LobbyWaitPromptsAndExits()
	{
		ToMode(1, 1000);
		Run.Do("click Btn_PlayNow", "wait 11s");
		Assert.True(SingleButtonUI.IsOpen);
		Run.Do("wait 10s");
		Assert.True(ConfirmUI.IsOpen);
		Run.Do("wait 1s", "click Btn_Yes", "wait 1s");
		Assert.False(ConfirmUI.IsOpen);
		Assert.Equal("otherUser", State());
		Assert.Equal(CyteraMgr.State.InPublicLobby, Hub.CurrentStateId);
		Assert.True(SingleButtonUI.IsOpen);
		Run.Do("wait 18s");
		Assert.False(ConfirmUI.IsOpen);
		Run.Do("wait 3s", "click Btn_No", "wait 1s");
		Assert.Equal("mode", State());
		Assert.Equal(CyteraMgr.State.InMainLobby, Hub.CurrentStateId);
		Assert.False(SingleButtonUI.IsOpen);

		Run.Do("click Btn_PlayNow", "wait 2s", "click Btn_BackArrow", "wait 2");
		Assert.Equal("mode", State());
		Assert.Equal(CyteraMgr.State.InMainLobby, Hub.CurrentStateId);

		Run.Do("click Btn_PlayNow", "wait 12s", "click Btn_Ok", "wait 2");
		Assert.Equal(CyteraMgr.State.InMainLobby, Hub.CurrentStateId);
		Assert.True(DDGame.Inst.IsSinglePlayer);
		Assert.Equal(DDGame.Actor.Sentry, DDGame.Inst.forwardActor);
		Assert.Null(Find<PublicLobbyUI>());
	}
}
