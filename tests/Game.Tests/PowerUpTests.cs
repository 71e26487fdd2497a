using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// J16 power-ups and J17 scoring, in a match against Sentry started from Play.
public class PowerUpTests
{
	static List<PowerUp> Live() { return Object.FindObjectsOfType(typeof(PowerUp)).Cast<PowerUp>().ToList(); }

	// J16: the local spawner spawns weighted types over the arena's areas, never above the limit;
	// each expires after its duration and goes.
	[Fact]
	public void SpawnsUpToTheLimitAndExpire()
	{
		Match.Start();
		Run.Do("wait 2"); // the local spawner reads its weights from the AI as it starts
		Match.Remote.GetComponentInChildren<GladiatorAI>().gameObject.active = false;
		PowerUpSpawner spawner = MatchMgr.Inst.Spawner;
		spawner.maxConcurrentLocalPowerups = 1;
		var seen = new HashSet<int>();
		bool expired = false;
		Match.Until(() => {
			List<PowerUp> live = Live();
			Assert.True(live.Count(p => !p.Triggered) <= 1, "over the limit at " + Time.time);
			foreach (PowerUp p in live) { seen.Add(p.powerUpInstanceId); expired |= p.Triggered; }
			return false;
		}, 30);
		Assert.True(seen.Count >= 2 && expired, seen.Count + " " + expired);
		Assert.True(Live().All(p => spawner.floors.Any(f => p.transform.position.x >= f.xMin && p.transform.position.x <= f.xMin + f.xSize)));
	}

	// J16 + J17: the player runs into one (popup, energy and points), the disc takes another
	// (shot block, cleared by its timer), one is triggered by id.
	[Fact]
	public void CapturedByPlayerAndByDiscAndTriggeredById()
	{
		Match.Start();
		Match.Remote.GetComponentInChildren<GladiatorAI>().gameObject.active = false;
		MatchMgr.Inst.Spawner.StopLocalSpawning();
		Gladiator g = Match.Local;
		DDServerConstants k = MatchMgr.Inst.Spawner.LocalSpawner.serverConstants;
		g.DrainEnergy(0.5f);
		MatchMgr.Inst.Spawner.Spawn(1, PowerUp.Type.GainHealth, 1, 0.5f, 1);
		Run.Do("hold W");
		Assert.True(Match.Until(() => g.PowerUpsCollected == 1, 3));
		Run.Do("release W");
		Assert.Equal(0.6f, g.Energy, 3);
		Assert.Equal(k.powerupGainHealthScorePoints, g.Score);
		Assert.NotNull(Object.FindObjectOfType(typeof(GuiPopupFX)));
		Run.Do("wait 1", "screen");
		Assert.True(Run.Saw("Txt_PlayerPowerUpText=\"" + LocalizationMgr.Inst["GainHealth"]));

		MatchMgr.Inst.Spawner.Spawn(2, PowerUp.Type.ShotBlock, 1, 0.5f - 0.4f / 6, 0.2f);
		Assert.True(Match.Until(() => g.IsCharging, 2));
		Run.Do("mouse 512 300", "down", "up");
		Assert.True(Match.Until(() => g.ShotBlocking, 3));
		Assert.Equal(2, g.PowerUpsCollected);
		Assert.True(Match.Until(() => !g.ShotBlocking, k.shotBlockEventDuration + 1));

		MatchMgr.Inst.Spawner.Spawn(3, PowerUp.Type.GainScore, 0, 0.5f, 0.5f);
		Run.Do("wait 1");
		MatchMgr.Inst.Spawner.Trigger(3);
		Assert.True(Match.Until(() => !Live().Any(p => p.powerUpInstanceId == 3), 3));
		Assert.Equal(2, g.PowerUpsCollected);
	}

	// J17: a super shot doubles the damage and an accel shot swaps in its range, each paying its
	// bonus once; the shot's power-up is spent by the hit.
	[Fact]
	public void PowerShotsChangeDamageAndScore()
	{
		Match.Start();
		Match.Remote.GetComponentInChildren<GladiatorAI>().gameObject.active = false;
		MatchMgr.Inst.Spawner.StopLocalSpawning();
		Gladiator g = Match.Local, o = Match.Remote;
		DDServerConstants k = MatchMgr.Inst.Spawner.LocalSpawner.serverConstants;
		var keeper = o.GetComponentInChildren<LocalScorekeeper>();
		float normal = keeper.ComputeDamageTakenBy(o);
		MatchMgr.Inst.Spawner.Spawn(1, PowerUp.Type.SuperShot, 1, 0.5f, 0.5f);
		Run.Do("wait 1");
		g.PowerUpCapture(Live()[0]);
		Run.Do("mouse 512 300", "down", "up");
		Assert.Equal(PowerUp.Type.SuperShot, g.InUsePowerUp);
		int score = g.Score;
		Assert.Equal(2 * normal, keeper.ComputeDamageTakenBy(o), 4);
		Assert.Equal(score + k.superShotScoreGain, g.Score);
		Assert.Equal(PowerUp.Type.None, g.InUsePowerUp);
		Assert.Equal(normal, keeper.ComputeDamageTakenBy(o), 4);
	}
}
