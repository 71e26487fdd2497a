using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// J18 HUD, J19 pause, J20 results, in a match against Sentry started from Play.
public class HudTests
{
	static T Find<T>() where T : Object { return (T)Object.FindObjectOfType(typeof(T)); }
	static AnimationFX Hud { get { return Find<HudUI>().GetComponent<AnimationFX>(); } }

	static void StopAI()
	{
		Match.Remote.GetComponentInChildren<GladiatorAI>().gameObject.active = false;
		MatchMgr.Inst.Spawner.StopLocalSpawning();
	}

	// J18: names, icons, energy bars, score, the power-up widget, mute, fullscreen; Escape opens
	// the pause menu.
	[Fact]
	public void HudShowsTheFightAndOpensThePause()
	{
		Match.Start();
		StopAI();
		HudUI hud = Find<HudUI>();
		AnimationFX fx = Hud;
		Assert.Equal(Match.Local.Rig.icon, fx["HUD_PlayerImage"].image);
		Assert.Equal(Match.Remote.Rig.icon, fx["HUD_OpponentPlayerImage"].image);
		Match.Local.DrainEnergy(0.5f);
		Match.Local.AddScore(42);
		Run.Do("wait 5s", "screen");
		Assert.True(Run.Saw("Txt_PlayerName=\"User\" Txt_OpponentPlayerName=\"Sentry\""));
		Assert.True(Run.Saw("Txt_ScoreNum=\"0000042\""));
		Assert.Equal(Mathf.Lerp(hud.energyBarLocalMinTime, hud.energyBarLocalMaxTime, 0.5f), fx["HUD_PlayerEnergyBar"].time.Value, 2);
		Assert.Equal(hud.energyBarRemoteMaxTime, fx["HUD_OpponentEnergyBar"].time.Value, 2);

		// A score pickup shows for a moment, then the held power shot.
		MatchMgr.Inst.Spawner.Spawn(1, PowerUp.Type.SuperShot, 1, 0.5f, 0.5f);
		Run.Do("wait 1");
		Match.Local.PowerUpCapture(Find<PowerUp>());
		hud.OnPowerUp(Match.Local, PowerUp.Type.GainScore);
		Run.Do("wait 1s");
		Assert.Equal(LocalizationMgr.Inst["GainScore"], fx["Txt_PlayerPowerUpText"].Text);
		Assert.Equal(hud.powerUpIconScoreBonus, fx["HUD_PlayerPowerUpIcon"].image);
		Run.Do("wait 2s");
		Assert.Equal(LocalizationMgr.Inst["SuperShot"], fx["Txt_PlayerPowerUpText"].Text);
		Assert.Equal(hud.powerUpIconDeadlyShot, fx["HUD_PlayerPowerUpIcon"].image);

		Run.Do("click Btn_Mute");
		Assert.Equal(hud.muteOff, fx["Btn_Mute"].image);
		Run.Do("click Btn_Fullscreen");
		Assert.True(Screen.fullScreen);
		Run.Do("click Btn_Fullscreen");
		Assert.False(Screen.fullScreen);

		Run.Do("key Escape");
		Assert.NotNull(Find<PauseUI>());
		Assert.True(MatchMgr.Inst.IsPaused);
	}

	// Mute and fullscreen wait for the countdown to end; the score pads to seven digits and shows
	// longer ones whole.
	[Fact]
	public void CountdownIgnoresTheTogglesAndTheScorePads()
	{
		Run.Start("--editor", "--startInArena", "--opponent=Sentry");
		Assert.True(Match.Until(() => MatchMgr.Inst && MatchMgr.Inst.IsInCountdown && Find<HudUI>(), 10));
		MatchMgr.Inst.Pause(); // the pause menu, before the inputs exist
		MatchMgr.Inst.Unpause();
		Assert.False(MatchMgr.Inst.IsPaused);
		float volume = AudioListener.volume;
		Run.Do("wait 2", "click Btn_Mute", "click Btn_Fullscreen");
		Assert.Equal(volume, AudioListener.volume);
		Assert.False(Screen.fullScreen);
		Assert.True(Match.Until(() => MatchMgr.Inst.IsPlaying, 10));
		HudUI hud = Find<HudUI>();
		Assert.Equal("0000000", hud.ScoreShow());
		Match.Local.AddScore(12345678);
		Assert.Equal("12345678", hud.ScoreShow());
	}

	// J19: the pause menu stops the clock; restart asks first (No keeps the menu); Resume plays it
	// out and the match goes on; restart confirmed retries through DiscTrampoline.
	[Fact]
	public void PauseStopsTimeAndConfirmsRestart()
	{
		Match.Start();
		Run.Do("key Escape", "wait 40");
		Assert.Equal(0f, Time.timeScale);
		float time = Time.time;
		Vector3 ai = Match.Remote.Position;
		Run.Do("click Btn_Restart", "wait 40", "screen");
		Assert.True(Run.Saw("Txt_FirstLine=\"Restart this match?\""));
		Run.Do("click Btn_No", "wait 40");
		Assert.False(ConfirmUI.IsOpen);
		Assert.Equal(time, Time.time);
		Assert.Equal(ai, Match.Remote.Position);
		Assert.Equal("DiscArena", Application.loadedLevelName);

		Run.Do("click Btn_Resume", "wait 40");
		Assert.Null(Find<PauseUI>());
		Assert.False(MatchMgr.Inst.IsPaused);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Time.time > time);

		Run.Do("click Btn_Pause", "wait 40", "click Btn_Restart", "wait 40", "click Btn_Yes");
		Assert.True(Match.Until(() => Application.loadedLevelName == "DiscTrampoline", 2));
		Assert.True(Match.Until(() => Application.loadedLevelName == "DiscArena" && MatchMgr.Inst.IsPlaying, 15));
		Assert.Equal(1f, Time.timeScale);
	}

	// The menu's buttons wait until it has opened and are ignored under the confirm dialog; Escape
	// there closes the dialog and plays the menu out.
	[Fact]
	public void PauseButtonsWaitForTheMenuAndTheDialog()
	{
		Match.Start();
		Run.Do("key Escape", "click Btn_Resume", "wait 40");
		Assert.NotNull(Find<PauseUI>());
		Run.Do("click Btn_MainMenu", "wait 40", "screen");
		Assert.True(Run.Saw("Txt_FirstLine=\"Quit to the main menu?\""));
		Run.Do("click Btn_Resume", "wait 40");
		Assert.NotNull(Find<PauseUI>());
		Run.Do("key Escape", "wait 40");
		Assert.False(ConfirmUI.IsOpen);
		Assert.Null(Find<PauseUI>());
		Assert.Equal("DiscArena", Application.loadedLevelName);
	}

	// J20: a loss shows "You Got Derezzed", the score and accuracy and offers Retry, which goes
	// after the fade; a win shows "You Win!" and Main menu goes to the menu's mode screen.
	[Fact]
	public void ResultsRetryAfterTheFadeOrGoToTheMenu()
	{
		Match.Start();
		StopAI();
		Match.Local.DrainEnergy(100);
		Assert.True(Match.Until(() => Find<ResultsUI>(), 15));
		Run.Do("wait 1s", "screen");
		Assert.True(Run.Saw("Txt_YouGotDerezzed=\"You Got Derezzed\" Txt_ScoreNum=\"0000000\" Txt_AccuracyNum=\"0%\""));
		Assert.False(Run.Saw("Txt_YouWin=\"You Win!\""));
		Assert.True(Run.Saw("BtnTxt_Continue=\"Retry\""));
		Run.Do("click Btn_Continue", "wait 0.2s");
		Assert.Equal("DiscArena", Application.loadedLevelName); // still fading
		Assert.True(Match.Until(() => Application.loadedLevelName == "DiscTrampoline", 2));

		Assert.True(Match.Until(() => Application.loadedLevelName == "DiscArena" && MatchMgr.Inst.IsPlaying, 15));
		StopAI();
		Match.Remote.DrainEnergy(100);
		Assert.True(Match.Until(() => Find<ResultsUI>(), 15));
		Run.Do("wait 1s", "screen");
		Assert.True(Run.Saw("Txt_YouWin=\"You Win!\""));
		Assert.True(Run.Saw("BtnTxt_Continue=\"Continue\""));
		Run.Do("click Btn_MainMenu", "wait 1");
		Assert.Equal("DiscMainMenu", Application.loadedLevelName);
		Assert.Equal("mode", DDGame.Inst.Attribs["MainMenuState"]);
	}
}
