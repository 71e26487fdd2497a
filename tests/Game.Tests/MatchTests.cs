using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Starts a single-player match against Sentry from Play (editor, straight into the arena).
public static class Match
{
	public static Gladiator Local { get { return MatchMgr.Inst.Local.gladiator; } }
	public static Gladiator Remote { get { return MatchMgr.Inst.Remote.gladiator; } }

	public static void Start(bool simple = false)
	{
		Run.Start("--editor", "--startInArena", "--opponent=Sentry");
		if (simple) CustomizationMgr.Inst.SetControls(CustomizationMgr.ControlMode.Simple);
		Assert.True(Until(() => MatchMgr.Inst && MatchMgr.Inst.IsPlaying, 10));
	}

	// Plays frames until the condition holds or the time is up.
	public static bool Until(Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds; t += Host.FrameTime)
		{
			if (done()) return true;
			Host.Step();
		}
		return done();
	}

	// Expert controls: the mouse's x aims within the throwing field, the release throws.
	public static void AimAndThrow(Gladiator at)
	{
		Gladiator me = Local;
		Vector3 d = at.Position - me.OwnedDisc.transform.position;
		float forward = Mathf.Atan2(me.Forward.z, me.Forward.x) * Mathf.Rad2Deg;
		float u = Mathf.Clamp(Mathf.DeltaAngle(forward, Mathf.Atan2(d.z, d.x) * Mathf.Rad2Deg) / me.aimingFovDegrees, -1, 1);
		Run.Do("mouse " + (int)((1 - u) / 2 * Screen.width) + " 300", "down", "up");
	}
}

public class MatchTests
{
	// J12: rigs, countdown, HUD, input, AI, scorekeepers; the player's throws de-rez Sentry;
	// the time bonus is tallied, the derez effect runs and the results show score and accuracy.
	[Fact]
	public void PlayerWinsAgainstSentry()
	{
		Match.Start();
		MatchMgr m = MatchMgr.Inst;
		Assert.NotNull(m.forward.gladiator.Rig);
		Assert.NotNull(m.reverse.gladiator.Rig);
		Assert.NotNull(Match.Local.GetComponentInChildren<WASDInput>());
		Assert.NotNull(Match.Remote.GetComponentInChildren<GladiatorAI>());
		Assert.Equal(2, Object.FindObjectsOfType(typeof(LocalScorekeeper)).Length);
		Assert.NotNull(Object.FindObjectOfType(typeof(HudUI)));
		Assert.Equal(m.Local.playDolly, Camera.main.transform.parent);
		Match.Local.defense = 1; // Sentry fights on, but cannot win first


		Assert.True(Match.Until(() => {
			if (Match.Local.IsDiscInHand && Match.Local.Charge > 0.95f) Match.AimAndThrow(Match.Remote);
			return m.IsOver;
		}, 240));
		Assert.True(m.IsWinner && Match.Remote.IsDerezzed);
		float late = (m.expectedDerezSeconds - AchievementMgr.Inst.GameTime - 1) / m.expectedDerezSeconds;
		Run.Do("wait 1");
		Assert.True(Match.Local.Score >= (int)Mathf.Lerp(0, m.expectedDerezPointsMax, Gauss.NormalizedLogisticCurve(late))); // time bonus
		Assert.Equal(Match.Local.Score, DDGame.Inst.TotalScore);
		Assert.NotNull(Match.Remote.GetComponentInChildren<DerezFX>());
		Assert.Null(Object.FindObjectOfType(typeof(HudUI)));

		Run.Do("wait 6s", "screen");
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Run.Saw("Txt_YouWin=\"You Win!\""));
		Assert.True(Run.Saw("Txt_ScoreNum=\"" + DDGame.Inst.TotalScore.ToString("0000000") + "\""));
		Assert.True(Run.Saw("Txt_AccuracyNum=\"" + m.Accuracy + "%\""));
		Assert.True(m.Accuracy > 0);
	}
}
