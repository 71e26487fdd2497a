using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// J24: the effects, on the fighters in a match against Sentry and on the developer's DiscTest bench.
public class EffectsTests
{
	static T Find<T>() where T : Object { return (T)Object.FindObjectOfType(typeof(T)); }

	static Material MaterialOf(ImageEffectBase fx)
	{
		return (Material)typeof(ImageEffectBase).GetProperty("material", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(fx);
	}

	// Charging poses the rig (ChargeFX), draws the reticle mesh (ChargingFX) and the aim line
	// (AimFX), flourishes when full; running, stuns and power shots change weights, the camera
	// follows, the sparks take the glow colour, power-ups spin and pulse, the gizmo draws.
	[Fact]
	public void FightersEffectsFollowTheirEvents()
	{
		Match.Start();
		Match.Remote.GetComponentInChildren<GladiatorAI>().gameObject.active = false;
		MatchMgr.Inst.Spawner.StopLocalSpawning();
		Gladiator g = Match.Local;
		GladiatorFX fx = g.GetComponentInChildren<GladiatorFX>();
		Assert.True(Match.Until(() => g.IsCharging && g.Charge > 0.5f, 5));
		Run.Do("wait 1");
		Assert.True(fx.pose["Charge"].enabled && fx.pose["Charge"].weight > 0);
		Assert.NotNull(g.GetComponentInChildren<ChargeFX>());
		var reticle = g.GetComponentInChildren<ChargingFX>();
		Assert.True(reticle.renderer.enabled);
		Assert.Contains(reticle.GetComponent<MeshFilter>().sharedMesh.vertices, v => v.magnitude > 0.5f);
		Assert.Equal(0.05f, reticle.transform.position.y, 3);
		LineRenderer aim = Find<AimFX>().GetComponent<LineRenderer>();
		Assert.Equal(3, aim.positionCount);
		Assert.True((aim.GetPosition(2) - aim.GetPosition(0)).magnitude > 1);

		var flourish = g.GetComponentInChildren<FullyChargedFX>();
		Assert.True(Match.Until(() => flourish.transform.localScale.x > 1.2f, 3));
		Assert.NotEqual(Color.white, flourish.renderer.sharedMaterial.color);
		Run.Do("wait 1s"); // the flourish ends at its colour
		Assert.Equal(flourish.color.b, flourish.renderer.sharedMaterial.color.b, 1);

		var particles = g.GetComponentInChildren<GladiatorParticleFX>();
		Assert.Equal(g.Rig.GlowColor, particles.renderer.sharedMaterial.GetColor("_Color"));

		// A super shot: the disc carries its effect until it comes back; the aim line goes.
		MatchMgr.Inst.Spawner.Spawn(1, PowerUp.Type.SuperShot, 1, 0.5f, 0.5f);
		Run.Do("wait 30");
		PowerUp p = Find<PowerUp>();
		Transform model = p.GetComponentInChildren<SpinFX>().transform;
		Quaternion turn = model.rotation;
		Vector3 size = model.localScale;
		Run.Do("wait 10");
		Assert.NotEqual(turn, model.rotation);
		Assert.NotEqual(size, model.localScale);
		g.PowerUpCapture(p);
		Run.Do("mouse 512 300", "down", "up");
		Assert.Equal("SuperShotFX(Clone)", g.OwnedDisc.GetComponentInChildren<ParticleEmitter>().name);
		Assert.Null(Find<AimFX>());
		Assert.True(Match.Until(() => g.IsDiscInHand, 10));
		Run.Do("wait 1");
		Assert.Null(g.OwnedDisc.GetComponentInChildren<ParticleEmitter>());

		// Running blends the run clip in; the camera follows half the fighter's x.
		Run.Do("hold A", "wait 0.5s");
		Assert.True(fx.f.weight + fx.l.weight + fx.r.weight + fx.b.weight > 0.5f && fx.i.weight < 0.5f);
		Run.Do("release A", "wait 1s");
		Assert.Equal(0.5f * g.transform.position.x, g.GetComponent<GladiatorCamera>().cameraRoot.position.x, 2);

		g.TryStrike(Vector3.forward, 1);
		Run.Do("wait 1");
		Assert.True(fx.s.enabled);
		Assert.Equal(1f, fx.s.weight);
		Assert.True(Match.Until(() => !fx.s.enabled, g.stunTime + 2));

		Match.Remote.transform.position = g.transform.position + new Vector3(0.4f, 0, 0); // IgnoreCollisions: no push
		Run.Do("wait 10");
		Assert.Equal(0.4f, Match.Remote.transform.position.x - g.transform.position.x, 2);
		Gizmos.color = Color.white;
		Run.Do("wait 1");
		Assert.Equal(Color.yellow, Gizmos.color); // the floors' gizmos, drawn in the editor
	}

	// The bench: a showcase rig with its drifting test disc gone after 2 real seconds in slow
	// motion, the prop's clips cross-fading, the camera's image effects setting their materials.
	[Fact]
	public void DiscTestBenchRunsInSlowMotion()
	{
		Run.Start("--editor");
		Run.Do("wait 2");
		Application.LoadLevel("DiscTest");
		Run.Do("wait 5");
		Assert.Equal(0.5f, Time.timeScale);
		var rig = Find<GladiatorRig>();
		Transform showcase = rig.transform.parent;
		Assert.Null(rig.GetComponent<GladiatorFX>()); // no fighter: it left the cutscene clips and went
		Assert.NotNull(rig.animation[CutsceneFX.flourishId]);
		Transform disc = showcase.GetComponentInChildren<DiscTest>().transform;
		float z = disc.position.z;
		Run.Do("wait 0.5s");
		Assert.Equal(z + 8 * 0.25f, disc.position.z, 1);
		Run.Do("wait 1.6s"); // 2 s of real time, 1 s of game time
		Assert.Null(Find<DiscTest>());

		var banner = Find<example>().animation;
		Assert.True(banner["Wave"].enabled && !banner["Unfurl"].enabled);

		Camera cam = Camera.main;
		Assert.True(MaterialOf(cam.GetComponent<GrayscaleEffect>()).HasProperty("_RampOffset"));
		Assert.True(MaterialOf(cam.GetComponent<EdgeDetectEffect>()).HasProperty("_Treshold"));
		Assert.True(MaterialOf(cam.GetComponent<ColorCorrectionEffect>()).HasProperty("_RampTex"));
		Assert.DoesNotContain("Exception", Run.Output.ToString()); // NoiseFX drew its graph each frame

		// Without a shader an image effect turns itself off; turning one off drops its material.
		var bare = cam.gameObject.AddComponent<GlowEffect>();
		Run.Do("wait 1");
		Assert.False(bare.enabled);
		EdgeDetectEffect edge = cam.GetComponent<EdgeDetectEffect>();
		Material m = MaterialOf(edge);
		edge.enabled = false;
		Assert.False(m);
	}
}
