using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// J13 fighting, J14 input, J15 AI, in a match against Sentry started from Play.
public class FightTests
{
	static void StopAI() { Match.Remote.GetComponentInChildren<GladiatorAI>().gameObject.active = false; }

	static PowerUp Spawned(int id, PowerUp.Type type, float u = 0.5f, float v = 0.5f)
	{
		MatchMgr.Inst.Spawner.Spawn(id, type, 1, u, v);
		Run.Do("wait 1");
		foreach (PowerUp p in Object.FindObjectsOfType(typeof(PowerUp))) if (p.powerUpInstanceId == id) return p;
		return null;
	}

	// J14 keyboard + J13 running: WASD runs inverted on the far side under the speed cap, mouse x
	// aims, space jumps, the release throws.
	[Fact]
	public void KeyboardRunsAimsJumpsAndThrows()
	{
		Match.Start();
		StopAI();
		Gladiator g = Match.Local;
		Run.Do("hold W", "wait 0.5s");
		Assert.Equal(Gladiator.Direction.South, g.direction);
		Assert.True(g.Position.z < Scenes.ArenaStartZ - 0.5f);
		Run.Do("release W", "hold D");
		float top = 0;
		Match.Until(() => { top = Mathf.Max(top, Mathf.Sqrt(g.Body.velocity.x * g.Body.velocity.x + g.Body.velocity.z * g.Body.velocity.z)); return false; }, 0.6f);
		Assert.Equal(Gladiator.Direction.West, g.direction);
		Assert.InRange(top, g.topSpeed * 0.9f, g.topSpeed + g.runningAcceleration * Time.fixedDeltaTime + 0.01f); // capped before the step adds its force
		Run.Do("release D", "mouse 0 300");
		Assert.Equal(1f, g.StrafingDirectionNorm);
		Run.Do("hold Space", "release Space");
		Assert.Equal(1, g.JumpCount);
		Assert.True(Match.Until(() => g.IsGrounded, 3));
		Run.Do("mouse 512 300", "down", "up");
		Assert.Equal(1, g.ThrowCount);
		Assert.False(g.IsDiscInHand);
	}

	// J14 mouse (simple controls): Z-locked running toward the cursor, drag to aim, release to
	// throw, click to loop-kick.
	[Fact]
	public void MouseRunsZLockedDragsThrowsAndLoopKicks()
	{
		Match.Start(simple: true);
		StopAI();
		Gladiator g = Match.Local;
		Vector3 s = Camera.main.WorldToScreenPoint(new Vector3(-4, 0, 2));
		Run.Do("mouse " + (int)s.x + " " + (int)s.y, "wait 0.5s");
		Assert.True(g.Position.x < -1);
		Assert.Equal(Scenes.ArenaStartZ, g.Position.z, 3);
		Run.Do("down", "wait 0.3s", "mouse 700 200", "wait 2");
		Assert.NotEqual(0f, g.StrafingDirectionNorm);
		Assert.Equal(Gladiator.Direction.None, g.direction);
		Run.Do("up");
		Assert.Equal(1, g.ThrowCount);
		Run.Do("down", "up");
		Assert.True(g.IsLoopKicking);
	}

	// J13: a throw ricochets off the walls (layer 10), returns and is caught.
	[Fact]
	public void ThrowRicochetsReturnsAndIsCaught()
	{
		Match.Start();
		StopAI();
		Run.Do("mouse 0 300", "down", "up");
		Gladiator g = Match.Local;
		Assert.True(Match.Until(() => g.TimesRicochet > 0, 3));
		Assert.InRange(g.OwnedDisc.transform.position.x, -Scenes.ArenaHalfWidth, Scenes.ArenaHalfWidth);
		Assert.True(Match.Until(() => g.IsDiscInHand, 15));

		// Its ricochets spent, the disc flies home through the opponent and strikes nobody.
		g.OwnedDisc.ricochetMax = 1;
		Run.Do("mouse 0 300", "down", "up");
		Assert.True(Match.Until(() => g.TimesRicochet == 1, 3));
		Gladiator o = Match.Remote;
		o.transform.position = Vector3.Lerp(g.OwnedDisc.transform.position, g.Rig.handPropJoint.position, 0.5f);
		Assert.True(Match.Until(() => g.IsDiscInHand, 15));
		Assert.Equal(0, o.TimesGotHit + o.TimesGotStunned);
	}

	// J13 + J17: strikes smack, stun, are ignored while stunned, dodged by loop kicks and wall
	// runs, deflected with shot block; energy drains to de-rez and ends the match.
	[Fact]
	public void StrikeOutcomesAndEnergyToDerez()
	{
		Match.Start();
		StopAI();
		MatchMgr.Inst.Spawner.StopLocalSpawning();
		Gladiator g = Match.Local, o = Match.Remote;
		DDServerConstants k = MatchMgr.Inst.Spawner.LocalSpawner.serverConstants;
		Vector3 fromFront = Vector3.forward;
		Assert.Equal(0, o.Score);
		Assert.Equal(Gladiator.StrikeResult.Smacked, g.TryStrike(fromFront, 0.5f));
		Assert.Equal(k.smackScoreGain, o.Score);
		Assert.Equal(1 - Mathf.Lerp(k.normalMinDischarge, k.normalMaxDischarge, 0.5f), g.Energy, 4);
		Assert.Equal(Gladiator.StrikeResult.Stunned, g.TryStrike(fromFront, 1));
		Assert.Equal(Gladiator.StrikeResult.Ignored, g.TryStrike(fromFront, 1));
		Assert.Equal(2, g.TimesGotHit);
		Assert.Equal(k.smackScoreGain + k.stunScoreGain, o.Score);
		Assert.True(Match.Until(() => !g.WillIgnoreStrike, g.stunTime + g.coolDownAfterStunTime + 1));

		Run.Do("mouse 512 300", "down", "up", "down", "up");
		Assert.True(g.IsLoopKicking);
		Assert.Equal(Gladiator.StrikeResult.Ignored, g.TryStrike(fromFront, 1));
		Assert.Equal(k.dodgeLoopKickPoints, g.Score);
		Assert.True(Match.Until(() => g.IsDiscInHand && g.IsGrounded && g.IsCharging, 15));

		int score = g.Score;
		g.PowerUpCapture(Spawned(7, PowerUp.Type.ShotBlock));
		Assert.Equal(Gladiator.StrikeResult.Deflected, g.TryStrike(fromFront, 1));
		Assert.Equal(score + k.powerupShotBlockPoints + k.discDeflectScoreGain, g.Score);

		Run.Do("hold A");
		Assert.True(Match.Until(() => g.IsWallRunning, 4));
		Assert.Equal(Gladiator.StrikeResult.Ignored, g.TryStrike(fromFront, 1));
		Run.Do("release A");
		Assert.Equal(score + k.powerupShotBlockPoints + k.discDeflectScoreGain + k.dodgeWallJumpPoints, g.Score);
		Assert.True(Match.Until(() => !g.IsWallRunning, 2));
		Assert.Equal(2, g.JumpCount);

		g.DrainEnergy(1);
		Assert.True(g.IsDerezzed && MatchMgr.Inst.IsOver && !MatchMgr.Inst.IsWinner);
	}

	// J13: a homing disc flies at the opponent whatever the aim.
	[Fact]
	public void HomingDiscHitsTheOpponent()
	{
		Match.Start();
		StopAI();
		Match.Local.PowerUpCapture(Spawned(3, PowerUp.Type.HomingDisc));
		Run.Do("mouse 0 300", "down", "up");
		Assert.Equal(PowerUp.Type.HomingDisc, Match.Local.InUsePowerUp);
		Assert.True(Match.Until(() => Match.Remote.TimesGotHit == 1, 4));
	}

	// J15: Sentry moves over its floor, jumps, charges and throws at the player; its stats tune it.
	[Fact]
	public void SentryMovesJumpsAndThrows()
	{
		Match.Start();
		Gladiator ai = Match.Remote;
		GladiatorAI mind = ai.GetComponentInChildren<GladiatorAI>();
		Assert.Equal(mind.stats.defense, ai.defense);
		Vector3 start = ai.Position;
		Assert.True(Match.Until(() => ai.ThrowCount > 0 && ai.JumpCount > 0 && (ai.Position - start).magnitude > 1, 30));
		Assert.InRange(ai.Position.z, ai.floor.zMin - 1, ai.floor.zMin + ai.floor.zSize + 1);
	}
}
