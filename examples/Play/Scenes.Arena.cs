// The arena (DiscArena) and the match prefabs that MatchMgr, PowerUpSpawner and the fighters name:
// a floor (tag Floor) boxed in by walls on layer 10 (tag Wall), two gladiators facing each other
// along z (forward at -z, reverse, the local side in single player, at +z) with their discs and
// play dollies, and MatchMgr with the countdown, HUD, results, derez, input, AI, scorekeeper and
// power-up prefabs; and DiscTest, a developer's bench for the effects.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class Scenes
{
	/// <summary>
	/// These are half extents of the walled box, so the arena runs from x -10 to 10 and z -17 to
	/// 17. The gladiators start 8 units from the centre on either side.
	/// </summary>
	public const float ArenaHalfWidth = 10, ArenaHalfLength = 17, ArenaStartZ = 8;

	/// <summary>
	/// Both are set by RegisterMatch and copied by Arena and ArenaGladiator, so the DiscArena level
	/// can only be built after registration.
	/// </summary>
	static MatchMgr arenaMatch;
	static Disc arenaDisc;

	/// <summary>
	/// Reads rigDerez for the derez prefab, so RegisterActors must have run first, or the derez
	/// animation will be null.
	/// </summary>
	static void RegisterMatch()
	{
		Play.Level("DiscArena", Arena);
		Play.Level("DiscTest", DiscTestLevel, null);

		var match = Host.Prefab("MatchMgr", typeof(MatchMgr), typeof(PowerUpSpawner)).GetComponent<MatchMgr>();
		arenaMatch = match;
		var intro = Host.Prefab("IntroFlourish", typeof(IntroFlourishFX));
		// The countdown screen lives inside the intro flourish prefab, which MatchMgr receives as
		// introPrefab.
		intro.GetComponent<IntroFlourishFX>().countdownPrefab = Make.Ui("Countdown", 3, new[] { "Txt_Countdown" });
		match.introPrefab = intro;

		var hud = Make.Ui<HudUI>("HudUI", 3, "Btn_Pause", "Btn_Mute", "Btn_Fullscreen", "Txt_PlayerName", "Txt_OpponentPlayerName",
			"HUD_PlayerImage", "HUD_OpponentPlayerImage", "HUD_PlayerEnergyBar", "HUD_OpponentEnergyBar", "Txt_ScoreNum",
			"HUD_PlayerPowerUpBkgrnd", "HUD_PlayerPowerUpIcon", "Txt_PlayerPowerUpText",
			"HUD_OpponentPowerUpBkgrnd", "HUD_OpponentPowerUpIcon", "Txt_OpponentPowerUpText");
		MenuDepth(hud, 2); // the pause menu over the HUD, the confirm dialog over both
		hud.pausePrefab = MenuDepth(Make.Ui("PauseUI", 0.5f, new[] { "Btn_Resume", "BtnTxt_Resume", "Btn_Restart", "BtnTxt_Restart",
			"Btn_MainMenu", "BtnTxt_MainMenu" }, typeof(PauseUI)), 1);
		hud.mute = new Texture2D(32, 32) { name = "Mute" };
		hud.muteOff = new Texture2D(32, 32) { name = "MuteOff" };
		hud.powerUpIconScoreBonus = new Texture2D(32, 32);
		hud.powerUpIconEnergyGain = new Texture2D(32, 32);
		hud.powerUpIconQuickShot = new Texture2D(32, 32);
		hud.powerUpIconDeadlyShot = new Texture2D(32, 32);
		hud.powerUpIconDiscDeflect = new Texture2D(32, 32);
		hud.powerUpIconHomingDisc = new Texture2D(32, 32);
		// MatchMgr holds the HUD by its AnimationFX, the component whose depth MenuDepth set to 2
		// above.
		match.hudUiPrefab = hud.GetComponent<AnimationFX>();
		match.resultsUiPrefab = Make.Ui("ResultsUI", 0.5f, new[] { "Txt_YouWin", "Txt_YouGotDerezzed", "Txt_ScoreNum",
			"Txt_AccuracyNum", "Txt_Wins", "Txt_WinsNum", "Txt_Losses", "Txt_LossesNum",
			"Btn_Continue", "BtnTxt_Continue", "Btn_MainMenu", "BtnTxt_MainMenu" }, typeof(ResultsUI));

		var simple = Host.Prefab("SimpleInput", typeof(LocalGladiatorInput)).GetComponent<LocalGladiatorInput>();
		// The simple input carries its own floor reticle as a child MeshRenderer, positioned at
		// the input object's origin.
		simple.floorReticleRenderer = RigNode("Reticle", simple.transform, Vector3.zero, typeof(MeshRenderer)).GetComponent<Renderer>();
		simple.floorReticleRenderer.sharedMaterial = Make.Material("Reticle");
		match.simpleInputPrefab = simple.gameObject;
		match.expertInputPrefab = Host.Prefab("ExpertInput", typeof(WASDInput));
		match.localScoreKeeperPrefab = Host.Prefab("LocalScorekeeper", typeof(LocalScorekeeper));
		match.hudListenerPrefab = Host.Prefab("HudListener", typeof(HudListener));

		var derez = Host.Prefab("Derez", typeof(DerezFX)).GetComponent<DerezFX>();
		derez.animationToPlay = rigDerez;
		derez.emitterPrefab = Host.Prefab("Ember", typeof(ParticleEmitter)).transform;
		// On derez, the embers drift upward at 2 along world y.
		derez.emitterPrefab.GetComponent<ParticleEmitter>().worldVelocity = new Vector3(0, 2, 0);
		derez.lensFlarePrefab = Host.Prefab("DerezFlare", typeof(LensFlare)).GetComponent<LensFlare>();
		derez.emitterLeaves = new Transform[0];
		// The derez camera dolly sits 2.5 up and 6 behind the effect's origin, pitched down 15
		// degrees.
		derez.dolly = RigNode("DerezDolly", derez.transform, new Vector3(0, 2.5f, -6));
		derez.dolly.localRotation = Quaternion.Euler(15, 0, 0);
		match.derezPrefab = derez.gameObject;

		var spawner = match.GetComponent<PowerUpSpawner>();
		// The container combines a kinematic rigidbody with a trigger sphere, so physics never
		// pushes it but it still reports overlaps. The sphere is centred at 1.1 with radius 0.7,
		// spanning heights 0.4 to 1.8 around the Pose node and the disc's height.
		var container = Host.Prefab("PowerUp", typeof(Rigidbody), typeof(SphereCollider), typeof(PowerUp), typeof(PowerUpFX));
		container.tag = DDConstants.PowerUpTag;
		container.GetComponent<Rigidbody>().isKinematic = true;
		var sphere = container.GetComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.center = new Vector3(0, 1.1f, 0);
		sphere.radius = 0.7f;
		container.GetComponent<PowerUpFX>().pose = RigNode("Pose", container.transform, new Vector3(0, 1.1f, 0));
		spawner.powerUpContainerPrefab = container.GetComponent<PowerUp>();
		string[] kinds = Enum.GetNames(typeof(PowerUp.Type));
		// The array is one shorter than the list of PowerUp.Type names, so the loop builds prefabs
		// for every name except the last. Each prefab spins at 90 and uses a material named
		// PowerUp plus its type name.
		spawner.powerUpPrefabs = new Transform[kinds.Length - 1];
		for (int i = 0; i < spawner.powerUpPrefabs.Length; i++)
		{
			spawner.powerUpPrefabs[i] = Host.Prefab("PowerUp" + kinds[i], typeof(MeshFilter), typeof(MeshRenderer), typeof(SpinFX), typeof(PulseFX)).transform;
			spawner.powerUpPrefabs[i].GetComponent<SpinFX>().speed = 90;
			spawner.powerUpPrefabs[i].GetComponent<Renderer>().sharedMaterial = Make.Material("PowerUp" + kinds[i]);
		}
		var local = Host.Prefab("LocalPowerUpSpawner", typeof(LocalPowerUpSpawner)).GetComponent<LocalPowerUpSpawner>();
		// This is the score and timing table for local play. It declares five power-up types, at
		// most three live at once and three spawn areas; the three areas correspond to the three
		// floors Arena hands the spawner. Every power-up lasts 8, and spawns come between 4 and 10
		// apart.
		local.serverConstants = Host.Asset<DDServerConstants>(c => {
			c.stunScoreGain = 500; c.smackScoreGain = 250; c.discDeflectScoreGain = 300;
			c.accelShotScoreGain = 200; c.superShotScoreGain = 400;
			c.stunHealthDrain = 0.3f; c.smackHealthDrain = 0.15f;
			c.normalMinDischarge = 0.15f; c.normalMaxDischarge = 0.35f; c.accelMinDischarge = 0.25f; c.accelMaxDischarge = 0.4f;
			c.regainHealth = 0.1f;
			c.maxPowerUps = 3; c.numPowerupTypes = 5; c.numPowerupAreas = 3;
			c.spawnFrequencyType1 = 3; c.spawnFrequencyType2 = 2; c.spawnFrequencyType3 = 2; c.spawnFrequencyType4 = 2; c.spawnFrequencyType5 = 1;
			c.shotBlockEventDuration = 10;
			c.powerUpGainScoreDuration = c.powerUpGainHealthDuration = c.powerUpSuperShotDuration = 8;
			c.powerUpAccelShotDuration = c.powerUpShotBlockDuration = c.powerUpHomingDiscDuration = 8;
			c.powerupSpawnFrequencyMin = 4; c.powerupSpawnFrequencyMax = 10;
			c.powerupGainScorePoints = 1000; c.powerupGainHealthScorePoints = 250; c.powerupSuperShotPoints = 300;
			c.powerupAccelShotPoints = 300; c.powerupShotBlockPoints = 300; c.powerupHomingDiscPoints = 300;
			c.dodgeWallJumpPoints = 200; c.dodgeLoopKickPoints = 150; });
		spawner.localSpawner = local;

		// The disc, copied into each gladiator's hand by the arena.
		var disc = Host.Prefab("Disc", typeof(SphereCollider), typeof(AudioSource), typeof(AudioSource), typeof(Disc), typeof(DiscFX), typeof(DiscSFX));
		disc.tag = DDConstants.DiscTag;
		disc.GetComponent<SphereCollider>().isTrigger = true;
		disc.GetComponent<SphereCollider>().radius = 0.35f;
		// The disc carries two AudioSources. Only the first one returned by GetComponents is set
		// up here, as the looping flight sound.
		var loop = (AudioSource)disc.GetComponents(typeof(AudioSource))[0];
		loop.loop = true;
		loop.clip = Make.Sound("DiscFlying", 1);
		var d = disc.GetComponent<Disc>();
		d.sim = new Disc.Sim();
		// A thrown disc bounces at most three times. Its Sim starts fresh, and each gladiator's
		// copy receives a copy of it when instantiated.
		d.ricochetMax = 3;
		// The visible disc is a child pose with a white glow, while the trigger collider of radius
		// 0.35 stays on the root next to the trail.
		d.pose = RigNode("DiscPose", disc.transform, Vector3.zero, typeof(MeshFilter), typeof(MeshRenderer));
		d.pose.GetComponent<Renderer>().sharedMaterial = Make.Material("DiscGlow");
		d.pose.GetComponent<Renderer>().sharedMaterial.SetColor("_GlowColor", Color.white);
		RigNode("Trail", disc.transform, Vector3.zero, typeof(TrailRenderer)).GetComponent<Renderer>().sharedMaterial = Make.Material("DiscTrail");
		var dfx = disc.GetComponent<DiscFX>();
		dfx.superShotPrefab = Host.Prefab("SuperShotFX", typeof(ParticleEmitter));
		dfx.accelShotPrefab = Host.Prefab("AccelShotFX", typeof(ParticleEmitter));
		dfx.homingShotPrefab = Host.Prefab("HomingShotFX", typeof(ParticleEmitter));
		var dsfx = disc.GetComponent<DiscSFX>();
		dsfx.ricochet = RigSounds("Ricochet", 3);
		dsfx.strike = RigSounds("Strike", 2);
		dsfx.deflect = RigSounds("Deflect");
		dsfx.catchingDisc = RigSounds("CatchDisc");
		dsfx.hitForceField = RigSounds("ForceField");
		arenaDisc = d;
	}

	static GameObject ArenaBox(string name, Vector3 center, Vector3 size, string tag, int layer)
	{
		// Builds a plain GameObject at the world position center, with the box's full extents
		// given by size. The floor uses layer 0 and the walls layer 10.
		var go = new GameObject(name, typeof(BoxCollider)) { tag = tag, layer = layer };
		go.transform.position = center;
		go.GetComponent<BoxCollider>().size = size;
		return go;
	}

	static FloorGeometry ArenaFloor(string name, float xMin, float zMin, float xSize, float zSize)
	{
		// The floor is a rectangle with its lower corner at (xMin, zMin) and extents xSize by
		// zSize. No bounds are checked here.
		var f = new GameObject(name, typeof(FloorGeometry)).GetComponent<FloorGeometry>();
		f.xMin = xMin; f.zMin = zMin; f.xSize = xSize; f.zSize = zSize;
		return f;
	}

	static MatchMgr.GladiatorObjects ArenaGladiator(string name, float z)
	{
		// A gladiator on the +z side turns 180 degrees and gets back = 1; one on the -z side keeps
		// yaw 0 and gets back = -1. Either way it faces the centre, and back points behind it.
		float yaw = z > 0 ? 180 : 0, back = Math.Sign(z);
		var go = new GameObject(name, typeof(Rigidbody), typeof(CapsuleCollider)) { tag = DDConstants.PlayerTag };
		go.transform.position = new Vector3(0, 0, z);
		go.transform.rotation = Quaternion.Euler(0, yaw, 0);
		var capsule = go.GetComponent<CapsuleCollider>();
		capsule.center = new Vector3(0, 1, 0);
		capsule.radius = 0.5f;
		capsule.height = 2;
		var g = go.AddComponent<Gladiator>();
		g.jumpImpulse = 7;
		// x runs from -9 to 9, one unit inside each side wall. For reverse (z > 0), z runs from 2
		// to 14; for forward, z runs from -15 to -3. Each gladiator is therefore confined to its
		// own half.
		g.floor = ArenaFloor(name + "Floor", 1 - ArenaHalfWidth, z > 0 ? 2 : 2 - ArenaHalfLength, 2 * ArenaHalfWidth - 2, ArenaHalfLength - 5);
		// Copies the registered disc prefab into the gladiator at the rig's right-hand spot, (0.4,
		// 1.1, 0.2).
		var disc = (Disc)Object.Instantiate(arenaDisc);
		disc.name = "Disc";
		disc.transform.parent = go.transform;
		disc.transform.localPosition = new Vector3(0.4f, 1.1f, 0.2f);
		disc.transform.localRotation = Quaternion.identity;

		// The camera root stays unparented at the start spot. The dolly sits 4.5 up and 8 behind
		// the gladiator (z -16 for forward, 16 for reverse), pitched down 18 degrees and turned to
		// the gladiator's yaw.
		var root = new GameObject(name + "CameraRoot").transform;
		root.position = new Vector3(0, 0, z);
		var dolly = new GameObject(name + "PlayDolly").transform;
		dolly.parent = root;
		dolly.position = new Vector3(0, 4.5f, z + back * 8);
		dolly.rotation = Quaternion.Euler(18, yaw, 0);
		go.AddComponent<GladiatorCamera>().cameraRoot = root;
		go.GetComponent<GladiatorCamera>().weight = 0.5f;
		// The charge reticle on the floor and the flourish when fully charged.
		new GameObject("ChargingReticle", typeof(ChargingFX)).transform.parent = go.transform;
		var flourish = new GameObject("ChargedFlourish", typeof(MeshRenderer));
		flourish.GetComponent<Renderer>().sharedMaterial = Make.Material("ChargedFlourish");
		flourish.transform.parent = go.transform;
		// The flourish sits at the same hand spot as the disc.
		flourish.transform.localPosition = new Vector3(0.4f, 1.1f, 0.2f);
		flourish.AddComponent<FullyChargedFX>().color = new Color(1, 1, 0.6f, 1);
		// Only the gladiator and its dolly go to MatchMgr. The camera root, reticle and flourish
		// are reached through the gladiator.
		return new MatchMgr.GladiatorObjects { gladiator = g, playDolly = dolly };
	}

	static void Arena()
	{
		new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
		float w = ArenaHalfWidth, l = ArenaHalfLength;
		// The floor box's top face lies at y 0. The walls are 1 thick and stand just outside the
		// 20 by 34 floor, reaching from 0 to 6 in height; each wall is 2 longer than the floor
		// side it covers, so the corners close.
		ArenaBox("Floor", new Vector3(0, -0.5f, 0), new Vector3(2 * w, 1, 2 * l), DDConstants.FloorTag, 0);
		ArenaBox("WallLeft", new Vector3(-w - 0.5f, 3, 0), new Vector3(1, 6, 2 * l + 2), DDConstants.WallTag, 10);
		ArenaBox("WallRight", new Vector3(w + 0.5f, 3, 0), new Vector3(1, 6, 2 * l + 2), DDConstants.WallTag, 10);
		ArenaBox("WallNear", new Vector3(0, 3, l + 0.5f), new Vector3(2 * w + 2, 6, 1), DDConstants.WallTag, 10);
		ArenaBox("WallFar", new Vector3(0, 3, -l - 0.5f), new Vector3(2 * w + 2, 6, 1), DDConstants.WallTag, 10);

		var forward = ArenaGladiator("GladiatorForward", -ArenaStartZ);
		var reverse = ArenaGladiator("GladiatorReverse", ArenaStartZ);
		// The prefab is filled with both fighters' colliders, and its instantiated copy carries c1
		// and c2 into the level.
		var ignore = Host.Prefab("IgnoreCollisions", typeof(IgnoreCollisions)).GetComponent<IgnoreCollisions>();
		ignore.c1 = forward.gladiator.collider;
		ignore.c2 = reverse.gladiator.collider;
		Object.Instantiate(ignore.gameObject).name = "IgnoreCollisions"; // the fighters never bump

		// Works on a copy of the registered MatchMgr, so forward, reverse and the power-up floors
		// are set only on this level's instance.
		var go = (GameObject)Object.Instantiate(arenaMatch.gameObject);
		go.name = "MatchMgr";
		var match = go.GetComponent<MatchMgr>();
		match.forward = forward;
		match.reverse = reverse;
		// Three spawn strips, all spanning z -5 to 5: left from x -9 to -3, middle from -3 to 3,
		// right from 3 to 9.
		go.GetComponent<PowerUpSpawner>().floors = new[] {
			ArenaFloor("PowerUpsLeft", -w + 1, -5, w - 4, 10), ArenaFloor("PowerUpsMiddle", -3, -5, 6, 10), ArenaFloor("PowerUpsRight", 3, -5, w - 4, 10) };
	}

	// A developer's bench (editor only): a showcase rig decorated with a test disc drifting away,
	// an animated prop, the camera with the image effects, the noise graph and slow motion.
	static void DiscTestLevel()
	{
		var cam = new GameObject("Main Camera", typeof(Camera), typeof(GrayscaleEffect), typeof(EdgeDetectEffect),
			typeof(ColorCorrectionEffect), typeof(NoiseFX), typeof(SlowFX)) { tag = "MainCamera" };
		cam.transform.position = new Vector3(0, 1.5f, -6);
		// Each image effect looks up its shader by its own type name; GrayscaleEffect, for
		// example, gets Hidden/GrayscaleEffect. Shader.Find returns null when no shader has that
		// name.
		foreach (ImageEffectBase fx in cam.GetComponents(typeof(ImageEffectBase))) fx.shader = Shader.Find("Hidden/" + fx.GetType().Name);
		// The grayscale and colour-correction effects share a single 256 by 1 ramp texture.
		cam.GetComponent<GrayscaleEffect>().textureRamp = cam.GetComponent<ColorCorrectionEffect>().textureRamp = new Texture2D(256, 1);
		cam.GetComponent<NoiseFX>().noise = new Noise { frequency = 0.5f };
		cam.GetComponent<SlowFX>().speed = 0.5f;

		// The test disc moves at 8 along z and is destroyed after 2 seconds, counted in real time.
		// The showcase rig receives it as an attachment.
		var drift = Host.Prefab("TestDisc", typeof(MeshRenderer), typeof(DiscTest), typeof(WaitAndDestroy));
		drift.GetComponent<DiscTest>().velocity = new Vector3(0, 0, 8);
		drift.GetComponent<WaitAndDestroy>().useRealTime = true;
		drift.GetComponent<WaitAndDestroy>().seconds = 2;
		// Reads actorRigs, so RegisterActors must have run before this level is built.
		var deco = new GameObject("Decorations", typeof(DecorateGladiators)).GetComponent<DecorateGladiators>();
		deco.decorations = new[] { new GladiatorDecorations {
			root = new GameObject("Showcase").transform,
			rigPrefab = actorRigs[(int)DDGame.Actor.Sentry].GetComponent<GladiatorRig>(),
			attachmentPrefabs = new[] { drift } } };

		// Unfurl plays first; its clip length of 1 equals durationOfFirst. Wave, which loops,
		// follows it.
		var prop = new GameObject("Banner", typeof(Animation), typeof(example)).GetComponent<example>();
		prop.animation.AddClip(Make.Clip("Unfurl", 1), "Unfurl");
		prop.animation.AddClip(Make.Clip("Wave", 2, WrapMode.Loop), "Wave");
		prop.firstName = "Unfurl";
		prop.secondName = "Wave";
		prop.durationOfFirst = 1;
	}
}
