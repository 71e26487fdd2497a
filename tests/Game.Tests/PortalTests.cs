/*
 * Exercises the portal layer behind CyteraMgr.Inst, cast to SPCyteraMgr, whose API exposes the
 * MinigameAPIWrapper and its services. Tests drive it through the Run harness by an environment
 * variable, a portal.json in Run.PortalDir and "send MinigameAPIWrapper listenAllFlash" messages
 * whose payload is pipe-separated fields. Results are read back from the manager's state and the
 * "[portal]" lines it logs. Connect is the shared setup: a run without "--editor" that must reach
 * Idle within a second; other tests start their own run when the portal must fail or receive
 * messages before init.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;
using Period = MinigameAPIClasses.LeaderboardTimePeriod;

public class PortalTests
{
	/// <summary>
	/// The cast fails if the running manager is not the SP variant.
	/// </summary>
	static SPCyteraMgr Portal { get { return (SPCyteraMgr)CyteraMgr.Inst; } }
	static MinigameAPIWrapper Wrapper { get { return Portal.API; } }

	static void Connect()
	{
		Run.Start();
		Run.Do("wait 1s");
		Assert.Equal(CyteraMgr.State.Idle, Portal.state);
	}

	// J3: the player loads the toolkit, restores what the last run saved and shows the portal's username.
	[Fact]
	public void PlayerConnectsRestoresTheSaveAndShowsTheUsername()
	{
		// The username comes from this environment variable, which is cleared in finally so later
		// tests do not inherit it.
		Environment.SetEnvironmentVariable("MINIGAME_USERNAME", "Flynn");
		try
		{
			Connect();
			// The first run finds nothing stored; after Save, Restart keeps the stored data, so
			// the second retrieve returns JSON and restores Female.
			Assert.True(Run.Saw("[portal] retrieveData -> (nothing stored)"));
			CustomizationMgr.Inst.SetGender(CustomizationMgr.Gender.Female);
			DDGame.Inst.Save();

			Run.Restart();
			Run.Do("wait 1s");
			Assert.Equal(CyteraMgr.State.Idle, Portal.state);
			Assert.True(Run.Saw("[portal] retrieveData -> {"));
			Assert.Equal(CustomizationMgr.Gender.Female, CustomizationMgr.Inst.gender);
			Assert.Equal("Flynn", CyteraMgr.Inst.LocalName);
		}
		finally { Environment.SetEnvironmentVariable("MINIGAME_USERNAME", null); }
	}

	// The page's apiData names the toolkit and its configs; with three parts they are used.
	[Fact]
	public void PageApiDataPointsTheWrapperAtTheToolkit()
	{
		Run.Start();
		// After the apiData tag come exactly three fields: the DLL path, the API config and the
		// game config.
		Run.Do("wait 1", "send MinigameAPIWrapper listenAllFlash apiData|" + Application.dataPath + "/dll/MinigameAPI_Unity_2_3.dll|api.xml|game.xml", "wait 1s");
		Assert.Equal(CyteraMgr.State.Idle, Portal.state);
		Assert.True(Run.Saw("[portal] init api.xml game.xml callbacks=3"));
		Assert.False(Run.Saw("no api data, use default"));
	}

	// A missing toolkit never answers: Pending until the 5 s timeout. A failed init or a malformed
	// apiData fails at once. In the editor the toolkit is never loaded.
	[Theory]
	[InlineData("apiData|/nowhere/MinigameAPI_Unity_2_3.dll|a|b", "4.8s", "CyteraAPI:Timeout")]
	[InlineData("apiData|a|b", null, "Expected 3 params, received 2")]
	[InlineData("", null, "[portal] init failed")]
	[InlineData("--editor", null, null)]
	public void PortalFailures(string how, string pendingFor, string seen)
	{
		// Only the "--editor" row passes an argument; the others start a plain run.
		Run.Start(how == "--editor" ? new[] { how } : new string[0]);
		// The empty row writes a malformed portal.json so init fails at once.
		if (how == "") File.WriteAllText(Path.Combine(Run.PortalDir, "portal.json"), "{ broken");
		if (how.StartsWith("apiData")) Run.Do("wait 1", "send MinigameAPIWrapper listenAllFlash " + how);
		// For the missing DLL the state is still Pending at 4.8 s; the following 0.6 s wait
		// reaches 5.4 s, past the 5 s timeout.
		if (pendingFor != null)
		{
			Run.Do("wait " + pendingFor);
			Assert.Equal(CyteraMgr.State.Pending, Portal.state);
		}
		Run.Do("wait 0.6s");
		Assert.Equal(CyteraMgr.State.Failed, Portal.state);
		Assert.Null(Portal.API);
		// In the editor neither portal nor wrapper lines appear at all; otherwise the row's
		// expected message must have been logged.
		Assert.True(how == "--editor" ? !Run.Saw("[portal]") && !Run.Saw("api wrapper") : Run.Saw(seen));
	}

	// J4: the game's calls reach the toolkit by reflection; leaderboards answer from the reported scores.
	[Fact]
	public void EveryServiceCallIsAnsweredByTheToolkit()
	{
		Connect();
		CyteraMgr game = CyteraMgr.Inst;
		game.StartGame(1, 0);
		game.StartLevel(1, 0);
		game.EndLevel(1, 300);
		game.EndGame(1, 500, true);
		game.MetagameEvent("Master");
		game.OnSetVolume(0.7f);
		game.GetVolume();
		Wrapper.metagameService.endGame(2, 900, 400, "arena", "points");
		Wrapper.trackingService.track(new MinigameAPIClasses.TrackEvent());
		string user = null, asset = null;
		Wrapper.userService.getUserId(id => user = id);
		Wrapper.gameService.getAssetPath(p => asset = p);
		// Each expected log line is passed as the assertion message so a failure names the missing
		// call.
		foreach (string call in new[] { "startGame level=1 totalScore=0", "startLevel level=1", "endLevel level=1 totalScore=300",
			"endGame level=1 totalScore=500", "endGame level=2 totalScore=900 levelScore=400 gameMode=arena scoreType=points",
			"submitGameEvent Master", "notifySiteThatGameVolumeHasChanged 0.7", "getVolume -> 0.7", "track #1" })
			Assert.True(Run.Saw("[portal] " + call), call);
		// A volume of 0.7 is logged as 70.
		Assert.True(Run.Saw("CyteraAPI:Volume: 70"));
		Assert.Equal("1", user);
		Assert.Equal(Application.dataPath, asset);

		// Every leaderboard callback appends its first argument, a list of score tables, to
		// answers in call order, so indexes match the calls.
		var answers = new ArrayList();
		MinigameAPIClasses.myHighScoresDelegate mine = (s, e) => answers.Add(s);
		MinigameAPIClasses.topHighScoresDelegate top = (s, e) => answers.Add(s);
		MinigameAPIClasses.myFriendsHighScoresDelegate friends = (s, e) => answers.Add(s);
		MinigameAPIClasses.myNearestHighScoresDelegate near = (s, e) => answers.Add(s);
		var board = Wrapper.leaderboardService;
		board.getTopNHighScores(top, Period.AllTime, 1);
		board.getTopNHighScores(top, Period.Daily, 5, -1, "arena");
		board.getMyHighScores(mine, Period.AllTime, 1);
		board.getTopNHighScores(top, Period.AllTime, 5, 1, null, null, false);
		// Reported scores are 300, 500 and 900; only the fourth call, with 1 as its next argument,
		// starts at 500 instead of 900.
		Assert.Equal(new[] { 900, 900, 500, 300 }, new[] { Best(answers[0]), Best(answers[1]), Best(answers[2]), Best(answers[3]) });
		// Only the level-2 endGame was reported with mode "arena", so the arena query returns that
		// one entry.
		Assert.Single((ArrayList)answers[1]);
		board.getMyHighScores(mine, Period.Weekly); board.getMyHighScores(mine, Period.Monthly, 2, "arena"); board.getMyHighScores(mine, Period.AllTime, 2, "arena", "points");
		board.getTopNHighScores(top, Period.AllTime, 2, 1); board.getTopNHighScores(top, Period.AllTime, 2, 1, null, null);
		board.getFriendsHighScores(friends, Period.AllTime); board.getFriendsHighScores(friends, Period.AllTime, 1);
		board.getFriendsHighScores(friends, Period.AllTime, 1, null); board.getFriendsHighScores(friends, Period.AllTime, 1, null, null);
		board.getMyNearestHighScores(near, Period.AllTime, 2); board.getMyNearestHighScores(near, Period.AllTime, 2, 1);
		board.getMyNearestHighScores(near, Period.AllTime, 2, 1, null); board.getMyNearestHighScores(near, Period.AllTime, 2, 1, null, null);
		// Four earlier answers plus thirteen from the three lines above give 17.
		Assert.Equal(17, answers.Count);
		// The weekly query on my scores returns all three reported scores.
		Assert.Equal(3, ((ArrayList)answers[4]).Count);
		Assert.Equal(2, ((ArrayList)answers[16]).Count);
	}

	/// <summary>
	/// Reads "score" from the first entry of an answer; the casts throw if the answer has another
	/// shape.
	/// </summary>
	static int Best(object answer) { return (int)((Hashtable)((ArrayList)answer)[0])["score"]; }

	// Page messages sent before init are queued and replayed ahead of the first one after; the
	// portal's volume is multiplied by the in-game volume.
	[Fact]
	public void PageMessagesWaitForInitAndVolumeIsPortalTimesInGame()
	{
		Run.Start();
		// Before init, the page message is held in the wrapper queue and never reaches the
		// toolkit.
		Run.Do("wait 1", "send MinigameAPIWrapper listenAllFlash volume|0.4", "wait 1s");
		Assert.True(Run.Saw("adding to wrapper queue -- typedatas: volume|0.4"));
		Assert.False(Run.Saw("[portal] receiveMessageFromBrain"));
		Run.Do("send MinigameAPIWrapper listenAllFlash pause|true");
		string output = Run.Output.ToString();
		// IndexOf gives -1 when absent, so queued > 0 proves the replay happened, and the order
		// check proves it came before the new message.
		int queued = output.IndexOf("[portal] receiveMessageFromBrain volume|0.4"), sent = output.IndexOf("[portal] receiveMessageFromBrain pause|true");
		Assert.True(queued > 0 && sent > queued);
		Assert.True(Portal.wantsPause);
		Assert.Equal(0.4f, AudioListener.volume, 3);
		// In-game volume multiplies the portal's 0.4: factor 2 gives 0.8, factor 3 would give 1.2
		// and is capped at 1.
		Portal.InGameVolumeChange(2);
		Assert.Equal(0.8f, AudioListener.volume, 3);
		Portal.InGameVolumeChange(3);
		Assert.Equal(1f, AudioListener.volume, 3);
	}

	// A sitelock failure from the page draws a button over the game that opens the redirect.
	[Fact]
	public void SitelockFailureButtonOpensTheRedirect()
	{
		Connect();
		// The fields give the button size, label, redirect and two colours; a click at x 310 lies
		// outside the 300-wide button, so nothing opens until x 10.
		Run.Do("send MinigameAPIWrapper listenAllFlash failedSiteLockCheck|300|40|Play on our site|http://localhost:8080/disc|0x000022|0xFFFFFF",
			"mouse 310 758", "down", "up");
		Assert.False(Run.Saw("[url]"));
		Run.Do("mouse 10 758", "down", "up");
		Assert.True(Run.Saw("[url] http://localhost:8080/disc"));
	}
}
