using UnityEngine;
using Xunit;

public class AchievementTests
{
	// J21: in-match MegaScore and SuperStunner and the end-of-match events reach the portal; the
	// tournament flag goes out with the next save (the menu's Go) and comes back on the next run.
	[Fact]
	public void MatchEventsReachThePortalAndTheTournamentFlagIsSaved()
	{
		Run.Start();
		Run.Do("wait 3s");
		DDGame.Inst.StartSinglePlayerMatch(DDGame.Actor.Rinzler, DDGame.Transition.None);
		DDGame.Inst.ReadyToPlay();
		TournamentTests.Until(() => Application.loadedLevelName == "DiscArena" && MatchMgr.Inst.IsPlaying);
		Gladiator player = MatchMgr.Inst.Local.gladiator, rinzler = MatchMgr.Inst.Remote.gladiator;
		for (int i = 0; i < 4; i++) rinzler.Stun(Vector3.forward);
		player.AddScore(5000000);
		Run.Do("wait 1");
		Assert.True(Run.Saw("[portal] submitGameEvent SuperStunner"));
		Assert.True(Run.Saw("[portal] submitGameEvent MegaScore"));

		rinzler.DrainEnergy(100);
		Assert.True(Run.Saw("[portal] submitGameEvent NoJump"));
		Assert.True(Run.Saw("[portal] submitGameEvent TournamentWinner"));
		Assert.False(Run.Saw("[portal] storeData"));
		TournamentTests.Until(() => Object.FindObjectOfType(typeof(ResultsUI)) != null);
		Run.Do("wait 1s", "click Btn_MainMenu");
		TournamentTests.Until(() => Application.loadedLevelName == "DiscMainMenu");
		Assert.True(Run.Saw("[portal] endGame level=4 totalScore=" + DDGame.Inst.TotalScore));
		Run.Do("wait 3s", "click Btn_Play", "wait 2", "click Btn_Go");
		Assert.Matches("storeData {.*\"am\":1[,}]", Run.Output.ToString());

		Run.Restart();
		Run.Do("wait 3s");
		Assert.True(AchievementMgr.Inst.WonTournament);
	}

	// Each de-rez is saved at once; only the exact milestone counts reach the portal as an event.
	[Fact]
	public void DerezMilestonesAreSavedAndReported()
	{
		Run.Start();
		Run.Do("wait 60");
		AchievementMgr.Inst.FromMask(3 << 2);
		AchievementMgr.Inst.OpponentDerezzed();
		Assert.True(Run.Saw("[portal] storeData {"));
		Assert.False(Run.Saw("submitGameEvent"));
		AchievementMgr.Inst.OpponentDerezzed();
		Assert.True(Run.Saw("[portal] submitGameEvent 5 opponents de-rezzed"));
		Assert.Equal(5, AchievementMgr.Inst.ToMask >> 2);

		// Counts past 63 survive the save and the next run; 100 and 250 are reported by name.
		AchievementMgr.Inst.FromMask(98 << 2);
		AchievementMgr.Inst.OpponentDerezzed();
		Run.Restart();
		Run.Do("wait 60");
		AchievementMgr.Inst.OpponentDerezzed();
		Assert.True(Run.Saw("[portal] submitGameEvent 100 opponents de-rezzed"));
		AchievementMgr.Inst.FromMask(249 << 2);
		AchievementMgr.Inst.OpponentDerezzed();
		Assert.True(Run.Saw("[portal] submitGameEvent 250 opponents de-rezzed"));
	}

	// A BlackGuard player who already won as BlackGuard wins the tournament again: no event, and
	// the normal win stays unset.
	[Fact]
	public void BlackGuardWinsTheTournamentOnce()
	{
		Run.Start();
		Run.Do("wait 3s");
		AchievementMgr.Inst.FromMask(1 << 1);
		CustomizationMgr.Inst.EnableBlackGuard(true);
		DDGame.Inst.StartSinglePlayerMatch(DDGame.Actor.Rinzler, DDGame.Transition.None);
		DDGame.Inst.ReadyToPlay();
		TournamentTests.Until(() => Application.loadedLevelName == "DiscArena" && MatchMgr.Inst.IsPlaying);
		MatchMgr.Inst.Remote.gladiator.DrainEnergy(100);
		Assert.True(MatchMgr.Inst.IsWinner);
		Assert.False(Run.Saw("submitGameEvent TournamentWinner"));
		Assert.Equal(1 << 1, AchievementMgr.Inst.ToMask & 3);
	}
}
