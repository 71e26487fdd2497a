// The tournament's own levels around the fight: the intro and transition cutscenes (CutsceneFX,
// CutsceneSFX, OpponentTitleUI), the retry pass-through (DiscTrampoline) and the outro (OutroFX).
// The fighters come from the actor assets DDGame has loaded.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Filled by RegisterCutscenes and read by Cutscene and Outro, so the cutscene levels can only
	/// be built after it has run.
	/// </summary>
	static CutsceneDiscFX cutsceneDisc;
	static AnimationFX opponentTitle, finalMatchBanner, tournamentWon;
	static AudioClip courtLinking, courtBreaking, rinzlerBoos;
	static AudioClip[] outroTracks;

	static void RegisterCutscenes()
	{
		// The cutscene disc carries its mesh as a child, with the same DiscGlow material the arena
		// disc uses.
		cutsceneDisc = Host.Prefab("CutsceneDisc", typeof(CutsceneDiscFX)).GetComponent<CutsceneDiscFX>();
		var mesh = Host.Prefab("DiscMesh", typeof(MeshFilter), typeof(MeshRenderer));
		mesh.GetComponent<Renderer>().sharedMaterial = Make.Material("DiscGlow");
		mesh.transform.parent = cutsceneDisc.transform;
		opponentTitle = Make.Ui("OpponentTitle", 2, new[] { "Txt_OpponentTitle" }, typeof(OpponentTitleUI));
		finalMatchBanner = Make.Ui("FinalMatch", 2, new[] { "Txt_FinalMatch" }, typeof(OneShotUI));
		tournamentWon = Make.Ui("TournamentWon", 3, new[] { "Txt_TournamentWinner" }, typeof(OneShotUI));
		courtLinking = Make.Sound("CourtLinking", 3);
		courtBreaking = Make.Sound("CourtBreaking", 3);
		rinzlerBoos = Make.Sound("RinzlerBoos", 2);
		outroTracks = new[] { Make.Sound("OutroTrack1", 2), Make.Sound("OutroTrack2", 2), Make.Sound("OutroTrack3", 2) };

		// The intro and transition differ only in the flag, which picks the court clip in Cutscene
		// and sets CutsceneSFX.intro.
		Play.Level("CutScene-Intro", () => Cutscene(true));
		Play.Level("CutScene-Transition", () => Cutscene(false));
		Play.Level("DiscTrampoline", () => new GameObject("Trampoline", typeof(Trampoline)));
		Play.Level("CutScene-Outro", Outro);
	}

	// The court seen from the stands, the two fighters' spots and the flares over it.
	static Transform Stage(string court, float length, out Animation anim)
	{
		// The camera is a child of a rig at (0, 2, -8) pitched down 10 degrees, so moving the rig
		// moves the view.
		var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
		cam.transform.parent = Spot("CameraRig", new Vector3(0, 2, -8), new Vector3(10, 0, 0));
		cam.transform.localPosition = Vector3.zero;
		cam.transform.localRotation = Quaternion.identity;
		// The court clip is made with the given length, added under the court's name and started
		// at once. The caller receives the Animation through the out parameter.
		anim = new GameObject(court, typeof(Animation)).GetComponent<Animation>();
		anim.clip = Make.Clip(court, length);
		anim.AddClip(anim.clip, court);
		anim.Play(court);
		var flares = Spot("Flares", new Vector3(0, 6, 4), Vector3.zero);
		for (int i = 0; i < 2; i++)
		{
			var flare = new GameObject("Flare" + i, typeof(LensFlare));
			flare.transform.parent = flares;
			// Two flares, at x = i * 6 - 3, giving -3 and 3 under the root at (0, 6, 4).
			flare.transform.localPosition = new Vector3(i * 6 - 3, 0, 0);
		}
		return flares;
	}

	static Transform Spot(string name, Vector3 position, Vector3 euler)
	{
		var t = new GameObject(name).transform;
		t.position = position;
		t.rotation = Quaternion.Euler(euler);
		return t;
	}

	// CutScene-Intro links the court before the first match, CutScene-Transition breaks it between two.
	static void Cutscene(bool intro)
	{
		Animation court;
		// The court clip lasts 3. The flares come in from 0.5 to 1.5 and go out from 3 to 4, so
		// the fade-out begins as the clip ends.
		Transform flares = Stage(intro ? "CourtLinking" : "CourtBreaking", 3, out court);
		var fx = new GameObject("CutsceneFX", typeof(CutsceneFX)).GetComponent<CutsceneFX>();
		fx.discPrefab = cutsceneDisc;
		fx.transitionAnimation = court;
		fx.transitionDelta = 0.5f;
		fx.delayDelta = 0.5f;
		// The fighters stand 8 apart and face each other: forward at z 4 turned 180 degrees,
		// reverse at z -4 facing +z.
		fx.forwardRoot = Spot("ForwardRoot", new Vector3(0, 0, 4), new Vector3(0, 180, 0));
		fx.reverseRoot = Spot("ReverseRoot", new Vector3(0, 0, -4), Vector3.zero);
		fx.flareRoot = flares;
		fx.flareStartTimeIn = 0.5f; fx.flareEndTimeIn = 1.5f; fx.flareStartTimeOut = 3; fx.flareEndTimeOut = 4;
		fx.title = opponentTitle;
		fx.finalMatch = finalMatchBanner;
		fx.finalMatchDelay = 1;

		var sfx = new GameObject("CutsceneSFX", typeof(AudioSource), typeof(CutsceneSFX)).GetComponent<CutsceneSFX>();
		sfx.intro = intro;
		sfx.courtLinkingSFX = courtLinking;
		sfx.courtLinkingSFXDelay = 0.5f;
		sfx.courtBreakingSFX = courtBreaking;
		sfx.courtBreakingSFXDelay = -0.25f;
		sfx.rinzlerBoos = rinzlerBoos;
		sfx.rinzlerBoosSFXDelay = 1;
	}

	// After the final match: the winner celebrates, then back to the menu; its tracks wait for StartMusic.
	static void Outro()
	{
		Animation court;
		Transform flares = Stage("Celebration", 6, out court);
		var fx = new GameObject("OutroFX", typeof(OutroFX)).GetComponent<OutroFX>();
		fx.discPrefab = cutsceneDisc;
		fx.transitionAnimation = court;
		fx.transitionDelta = 0.5f;
		// The outro has only the reverse spot, at the origin and turned 180 degrees.
		fx.reverseRoot = Spot("ReverseRoot", Vector3.zero, new Vector3(0, 180, 0));
		fx.flareRoot = flares;
		fx.announcement = tournamentWon;
		fx.announcementDelay = 1;
		fx.celebrationClip = Make.Clip("Celebration", 4);
		fx.celebrationClipFemale = Make.Clip("CelebrationFemale", 4);

		var music = new GameObject("OutroMusic", typeof(LoopMultipleMusicTracksInRandomOrder));
		var loop = music.GetComponent<LoopMultipleMusicTracksInRandomOrder>();
		// One AudioSource is added per track on the OutroMusic object, in the same order as
		// outroTracks.
		loop.musicTracks = new AudioSource[outroTracks.Length];
		for (int i = 0; i < outroTracks.Length; i++)
		{
			loop.musicTracks[i] = music.AddComponent<AudioSource>();
			loop.musicTracks[i].clip = outroTracks[i];
		}
		loop.enabled = false;
	}
}
