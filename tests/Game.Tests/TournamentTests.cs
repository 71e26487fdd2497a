using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class TournamentTests
{
	static T Find<T>() where T : Object { return (T)Object.FindObjectOfType(typeof(T)); }

	// Plays frames until the game gets there (or the time is up).
	internal static void Until(Func<bool> done, float seconds = 30)
	{
		for (int n = (int)(seconds * 60); n > 0 && !done(); n--) Run.Do("wait 1");
		Assert.True(done());
	}

	static void ToTheFight(string cutscene)
	{
		Until(() => Application.loadedLevelName == cutscene);
		Until(() => Application.loadedLevelName == "DiscArena" && MatchMgr.Inst.IsPlaying);
	}

	// Past the results screen: the player's score this match, then Continue (next match or retry).
	static int Continue()
	{
		Until(() => Find<ResultsUI>() != null);
		int score = MatchMgr.Inst.Local.gladiator.Score;
		Run.Do("wait 1s", "click Btn_Continue");
		return score;
	}

	// J11: Sentry → BlackGuard → Female → Rinzler with the cutscenes, a real loss retried through
	// DiscTrampoline, the outro and back to the menu; levels and the run's tally go to the portal.
	[Fact]
	public void TournamentRunsToTheOutroAndReportsToThePortal()
	{
		Run.Start();
		Run.Do("wait 3s", "click Btn_Play", "wait 2", "click Btn_Go", "wait 2", "click Btn_MouseBG", "wait 2", "click Btn_Go");
		Until(() => Find<OpponentTitleUI>() != null);
		Run.Do("wait 1");
		Assert.Equal("Sentry", Play.Screen("Txt_OpponentTitle")["Txt_OpponentTitle"].Text);
		ToTheFight("CutScene-Intro");
		Assert.True(Run.Saw("[portal] startGame level=1 totalScore=0 "));
		Assert.True(DDGame.Inst.AssetsFor(DDGame.Actor.BlackGuard).IsLoaded); // the next opponent is loaded ahead
		int tally = 0;
		var matches = new[] { DDGame.Actor.Sentry, DDGame.Actor.BlackGuard, DDGame.Actor.BlackGuard, DDGame.Actor.Female, DDGame.Actor.Rinzler };
		for (int i = 0; i < matches.Length; i++)
		{
			Assert.Equal(matches[i], DDGame.Inst.forwardActor);
			bool lose = i == 1;
			if (lose)
			{
				Until(() => MatchMgr.Inst.IsOver, 120); // the AI beats a player who stands still
				Assert.True(MatchMgr.Inst.Local.gladiator.TimesGotHit > 0);
			}
			else MatchMgr.Inst.Remote.gladiator.DrainEnergy(100);
			Assert.Equal(!lose, MatchMgr.Inst.IsWinner);
			int level = DDGame.Inst.Level, score = Continue();
			if (lose)
			{
				ToTheFight("DiscTrampoline");
				Assert.True(Run.Saw("[portal] endGame level=2 totalScore=" + tally + " "));
				Assert.True(Run.Saw("[portal] startGame level=2 totalScore=" + tally + " "));
				continue;
			}
			tally += score;
			Assert.Equal(tally, DDGame.Inst.TotalScore);
			Assert.True(Run.Saw("[portal] endLevel level=" + level + " totalScore=" + tally + " "));
			if (i == matches.Length - 1) break;
			if (matches[i + 1] == DDGame.Actor.Rinzler)
			{
				Until(() => Play.Screen("Txt_FinalMatch") != null);
				Assert.Equal("RinzlerBoos", Jukebox.Inst.alternateChannel.clip.name);
			}
			ToTheFight("CutScene-Transition");
		}
		Until(() => Application.loadedLevelName == "CutScene-Outro");
		Run.Do("send OutroMusic StartMusic", "wait 2.5s"); // the first track, then one at random
		Assert.Contains(Find<LoopMultipleMusicTracksInRandomOrder>().musicTracks, t => t.isPlaying && t.time < 1);
		Until(() => Application.loadedLevelName == "DiscMainMenu", 20);
		Assert.True(Run.Saw("[portal] endGame level=4 totalScore=" + tally + " "));
	}
}
