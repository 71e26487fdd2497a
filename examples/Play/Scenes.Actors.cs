// The fighters of the published game: one actor rig per DDGame.Actor (DDConstants.ResourceID.ActorFX:
// joints, clips, GladiatorRig with its AI, GladiatorFX, GladiatorSFX) and the opponents' music
// (ActorSFX). The menu, the cutscenes and the arena instantiate them.
using System;
using UnityEngine;

public static partial class Scenes
{
	// Clips the rigs share; looping ones cycle, the others play once.
	static AnimationClip rigIdle, rigRun, rigLeft, rigRight, rigBack, rigJump, rigLoopKick, rigWallJump, rigStun, rigLand,
		rigFlourish, rigDerez, rigCharge;
	/// <summary>
	/// Holds one rig per name in DDConstants.ResourceID.ActorFX, in the same order, so a
	/// DDGame.Actor cast to int indexes it, as DiscTestLevel does. Only RegisterActors fills it.
	/// </summary>
	static readonly GameObject[] actorRigs = new GameObject[DDConstants.ResourceID.ActorFX.Length];

	/// <summary>
	/// Must run before RegisterMatch and before any DiscTest level is built. The derez prefab reads
	/// rigDerez and the test bench reads actorRigs, and both are null until this method has run.
	/// </summary>
	static void RegisterActors()
	{
		// The second argument is the clip length; Stage passes its own length parameter in the
		// same place. Clips made without a wrap mode play once.
		rigIdle = Make.Clip("Idle", 2, WrapMode.Loop);
		rigRun = Make.Clip("RunFwd", 0.8f, WrapMode.Loop);
		rigLeft = Make.Clip("StrafeLeft", 0.8f, WrapMode.Loop);
		rigRight = Make.Clip("StrafeRight", 0.8f, WrapMode.Loop);
		rigBack = Make.Clip("BackPedal", 0.8f, WrapMode.Loop);
		rigJump = Make.Clip("JumpCycle", 1, WrapMode.Loop);
		rigLoopKick = Make.Clip("LoopKick", 1);
		rigWallJump = Make.Clip("WallJump", 0.5f);
		rigStun = Make.Clip("Stun", 2.5f);
		rigLand = Make.Clip("Land", 1);
		rigFlourish = Make.Clip("Flourish", 3);
		rigDerez = Make.Clip("Derez", 4);
		rigCharge = Make.Clip("Charge", 2);

		// The charge, aim and spark prefabs are built once here, so every rig in the loop below
		// points at the same three objects.
		var charge = Host.Prefab("ChargeFX", typeof(ChargeFX)).GetComponent<ChargeFX>();
		charge.clip = rigCharge;
		var aim = Host.Prefab("AimFX", typeof(AimFX)).GetComponent<AimFX>();
		var sparks = Host.Prefab("GladiatorParticleFX", typeof(GladiatorParticleFX)).GetComponent<GladiatorParticleFX>();
		sparks.GetComponent<ParticleRenderer>().sharedMaterial = Make.Material("Sparks");

		// difficulty 0..1 in tournament order
		var colors = new[] { new Color(0, 0.8f, 1, 1), new Color(1, 0.6f, 0, 1), new Color(1, 0.5f, 0, 1), new Color(1, 0.1f, 0.1f, 1),
			new Color(1, 0.3f, 0, 1), new Color(1, 0.9f, 0.2f, 1) };
		// colors and difficulty are indexed by the actor's position, so ActorFX may hold at most
		// six names. The third actor gets difficulty 0, which turns its loop kicks off in ActorAI.
		float[] difficulty = { 0.5f, 0.6f, 0, 0.3f, 1, 1 };
		for (int i = 0; i < DDConstants.ResourceID.ActorFX.Length; i++)
		{
			string name = DDConstants.ResourceID.ActorFX[i];
			// The AI prefab name replaces FX with AI, so MaleFX pairs with MaleAI, and the actor
			// index doubles as the AI's noise seed. The rig is kept in actorRigs and also
			// registered as an asset under its own name, which is how MenuActor finds it later.
			Play.Asset(actorRigs[i] = ActorRig(name, colors[i], ActorAI(name.Replace("FX", "AI"), difficulty[i], i), charge, aim, sparks), name);
			string music = DDConstants.ResourceID.ActorSFX[i];
			// ActorSFX is read at the same index, so it needs at least as many entries as ActorFX.
			// An empty name registers no music for that actor.
			if (music.Length > 0) Play.Asset(Make.Sound(music, 120), music);
		}
	}

	/// <summary>
	/// Parents the new node before setting localPosition, so the offset is measured from the parent
	/// joint rather than from the world origin.
	/// </summary>
	static Transform RigNode(string name, Transform parent, Vector3 local, params Type[] components)
	{
		Transform t = Host.Prefab(name, components).transform;
		t.parent = parent;
		t.localPosition = local;
		return t;
	}

	/// <summary>
	/// Appends the index to each name: RigSounds("Footfall", 3) builds Footfall0, Footfall1 and
	/// Footfall2, and the default count gives a single clip ending in 0.
	/// </summary>
	static AudioClip[] RigSounds(string name, int count = 1)
	{
		var clips = new AudioClip[count];
		for (int i = 0; i < count; i++) clips[i] = Make.Sound(name + i, 0.5f);
		return clips;
	}

	// Root: Animation, AudioSource, GladiatorRig, GladiatorFX (tuned by its own kGladiatorFX), GladiatorSFX.
	static GameObject ActorRig(string name, Color glow, GladiatorAI ai, ChargeFX charge, AimFX aim, GladiatorParticleFX sparks)
	{
		GameObject go = Host.Prefab(name, typeof(Animation), typeof(AudioSource), typeof(GladiatorRig), typeof(kGladiatorFX),
			typeof(GladiatorFX), typeof(GladiatorSFX));
		Transform root = go.transform;
		// Joint heights add up along the chain: hips 1, spine 1.2, chest 1.4, neck 1.6, head 1.75.
		// The right hand hangs from the chest at 1.4 - 0.3 = 1.1, which is the same local spot
		// (0.4, 1.1, 0.2) where the arena places each gladiator's disc.
		Transform hip = RigNode("Hips", root, new Vector3(0, 1, 0));
		Transform spine = RigNode("Spine", hip, new Vector3(0, 0.2f, 0));
		Transform chest = RigNode("Chest", spine, new Vector3(0, 0.2f, 0));
		Transform neck = RigNode("Neck", chest, new Vector3(0, 0.2f, 0));
		Transform head = RigNode("Head", neck, new Vector3(0, 0.15f, 0));
		Transform hand = RigNode("RightHand", chest, new Vector3(0.4f, -0.3f, 0.2f));
		Transform prop = RigNode("HandProp", hand, Vector3.zero);
		Transform port = RigNode("DiscPort", chest, new Vector3(0, -0.1f, -0.15f));
		RigNode("LeftFoot", hip, new Vector3(-0.15f, -0.95f, 0));
		RigNode("RightFoot", hip, new Vector3(0.15f, -0.95f, 0));
		var body = RigNode("Body", root, Vector3.zero, typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
		// Each actor gets its own material name, for example MaleFXGlow, which is then tinted with
		// that actor's entry from colors.
		body.sharedMaterial = Make.Material(name + "Glow");
		body.sharedMaterial.SetColor("_GlowColor", glow);

		var rig = go.GetComponent<GladiatorRig>();
		rig.icon = new Texture2D(64, 64) { name = name + "Icon" };
		rig.hipJoint = hip;
		rig.upperTorsoJoint = chest;
		rig.neckJoint = neck;
		rig.headJoint = head;
		rig.handPropJoint = prop;
		rig.discPortJoint = port;
		rig.spineJoints = new[] { hip, spine, chest };
		rig.glowingRenderers = new Renderer[] { body };
		rig.aiPrefab = ai;

		var anim = go.GetComponent<Animation>();
		// Idle is added under CutsceneFX.idleId and derez under the clip's own name, so both can
		// be played by name on the rig's Animation. rigDerez is the same clip the arena's DerezFX
		// receives as animationToPlay.
		anim.AddClip(rigIdle, CutsceneFX.idleId);
		anim.AddClip(rigDerez, rigDerez.name);

		var fx = go.GetComponent<GladiatorFX>();
		// GladiatorFX takes its tuning from the kGladiatorFX that was added to this same object by
		// the Host.Prefab call above.
		fx.globals = go.GetComponent<kGladiatorFX>();
		fx.flourish = rigFlourish;
		fx.idle = rigIdle;
		fx.runForward = rigRun;
		fx.strafeLeft = rigLeft;
		fx.strafeRight = rigRight;
		fx.backPedal = rigBack;
		fx.jumpCycle = rigJump;
		fx.loopKick = rigLoopKick;
		fx.wallJump = rigWallJump;
		fx.stun = rigStun;
		fx.landing = rigLand;
		// The local and remote players share one charge-effect prefab.
		fx.chargeFxLocal = fx.chargeFxRemote = charge;
		fx.aim = aim;
		fx.particleFx = sparks;

		var sfx = go.GetComponent<GladiatorSFX>();
		sfx.footfalls = RigSounds("Footfall", 3);
		sfx.footHittingWall = RigSounds("WallStep");
		sfx.jump = RigSounds("Jump");
		sfx.landFromJump = RigSounds("Land");
		sfx.stunned = RigSounds("Stunned");
		sfx.stunnedFemale = RigSounds("StunnedFemale");
		sfx.smacked = RigSounds("Smacked");
		sfx.smackedFemale = RigSounds("SmackedFemale");
		// The power-up sound has six variants (PowerUp0 to PowerUp5) and footfalls have three.
		// Every other sound list holds a single clip.
		sfx.powerUpEffect = RigSounds("PowerUp", 6);
		sfx.derez = RigSounds("Derez");
		sfx.derezPlayerWon = RigSounds("DerezWon");
		sfx.derezPlayerLost = RigSounds("DerezLost");
		sfx.charging = RigSounds("Charging");
		sfx.loopKick = RigSounds("LoopKick");
		sfx.fullyCharged = RigSounds("FullyCharged");
		sfx.catchDisc = RigSounds("Catch");
		sfx.throwDisc = RigSounds("Throw");
		sfx.throwDeadlyShot = RigSounds("ThrowDeadly");
		sfx.throwAccelShot = RigSounds("ThrowAccel");
		sfx.throwHomingShot = RigSounds("ThrowHoming");
		sfx.stunnedCrowdCheer = RigSounds("CrowdStun");
		sfx.hitWithPowerUpCrowdCheer = RigSounds("CrowdPowerUp");
		sfx.lowHealthCrowdCheer = RigSounds("CrowdLowHealth");
		sfx.winMatch = RigSounds("WinMatch");
		sfx.winTournament = RigSounds("WinTournament");
		return go;
	}

	// The opponent's mind: harder opponents move faster, aim better, charge harder and take less damage.
	static GladiatorAI ActorAI(string name, float d, int seed)
	{
		var ai = Host.Prefab(name, typeof(GladiatorAI)).GetComponent<GladiatorAI>();
		// Each value moves linearly with d in the range 0..1. The jump interval falls from 4..9 at
		// d 0 to 2..5 at d 1. The charge amount rises from 0.15..0.5 to 0.5..0.95; at d 0.5 it
		// spans 0.325..0.725. Loop kicks are off only when d is 0.
		ai.action = new GladiatorAI.ActionData {
			jumpTimeRange = new GladiatorAI.Range { min = 4 - 2 * d, max = 9 - 4 * d },
			loopKickTimeRange = new GladiatorAI.Range { min = 0.5f, max = 2 },
			doesLoopKicks = d > 0,
			chargeAmountRange = new GladiatorAI.Range { min = 0.15f + 0.35f * d, max = 0.5f + 0.45f * d } };
		// The X and Z signals use different seeds (seed and seed + 7), so the two axes get
		// different noise. As d goes from 0 to 1, pauses shrink from 1.5..3 to 0.5..1.5, top speed
		// scales from 0.5 to 1, and acceleration scales from 0.6 to 1.
		ai.movement = new GladiatorAI.MovementData {
			signalX = new Noise { frequency = 0.2f + 0.3f * d, seed = seed },
			signalZ = new Noise { frequency = 0.15f + 0.2f * d, seed = seed + 7 },
			moveTimeRange = new GladiatorAI.Range { min = 1, max = 3 },
			pauseTimeRange = new GladiatorAI.Range { min = 1.5f - d, max = 3 - 1.5f * d },
			abstractReticleRadius = 0.5f,
			accelerationScale = 0.6f + 0.4f * d,
			topSpeedScale = 0.5f + 0.5f * d,
			coverageX = 1 };
		// Defense grows from 0 to 0.3 and accuracy from 0.5 to 0.95. The chance of aiming for a
		// power-up stays at 0.2 for every opponent.
		ai.stats = new GladiatorAI.StatData { defense = 0.3f * d, aimForPowerUpProbability = 0.2f, accuracy = 0.5f + 0.45f * d };
		// These values are the same for every opponent. The weights 3, 2, 2, 2, 1 match
		// spawnFrequencyType1..5 in the arena's server constants.
		ai.singlePlayerSpawnData = new GladiatorAI.SpawnFrequencies {
			spawnTimeMin = 3, spawnTimeMax = 6, scoreGain = 3, healthGain = 2, accelShot = 2, doubleDamage = 2, shotBlock = 1, homingDisc = 1 };
		return ai;
	}
}
