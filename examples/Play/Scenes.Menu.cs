// The main menu (DiscMainMenu) and the quick-play level (GuestQuickPlay): the menu camera, its
// dollies, the pose, flare and disc for MainMenuFX, and the menu screens for MainMenuUI.
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class Scenes
{
	/// <summary>
	/// RegisterMenu builds these as prefabs, and MainMenu instantiates copies of them, so it must
	/// run first.
	/// </summary>
	static MainMenuUI menuUi;
	static GameObject menuHdOnly, menuNormalOnly, menuIntro;

	static void RegisterMenu()
	{
		var ui = Make.Ui<MainMenuUI>("MainMenuUI", 1);
		// The menu UI prefab starts hidden.
		ui.GetComponent<AnimationFX>().hide = true;
		// The title screen is drawn at depth 1, and TitleUI is then added to the same object.
		ui.titleGuiPrefab = MenuScreen("title", 1, "Btn_Play", "Btn_Fullscreen", "BtnTxt_Fullscreen", "Btn_EnterCode", "Btn_Quality");
		ui.titleGuiPrefab.gameObject.AddComponent<TitleUI>();

		var gender = Make.Ui<GenderUI>("genderColor", 3.5f, "Btn_ColorSelect", "Btn_GenderSelect", "Btn_Color1", "Btn_Color2",
			"Btn_Color3", "Btn_Color4", "Btn_GenderMale", "Btn_GenderFemale", "Btn_BackArrow", "BtnTxt_BackArrow", "Btn_Go");
		gender.frameStart = 1;
		gender.frameSteps = new[] { 1.2f, 1.6f, 2f, 2.4f };
		MenuArt(gender, "Btn_ColorSelect", "Btn_GenderSelect");
		ui.genderColorGuiPrefab = MenuDepth(gender, 1);

		ui.controlsGuiPrefab = MenuDepth(Make.Ui<ControlsUI>("controls", 1, "Btn_MouseBG", "control_normalBG", "control_normal",
			"Txt_Jump_normal", "Txt_ThrowDisc_normal", "Txt_MoveAim_normal", "Btn_KeyboardBG", "control_expertBG", "control_expert",
			"Txt_Jump_expert", "Txt_ThrowDisc_expert", "Txt_Aim_expert", "Txt_Move_expert", "Btn_BackArrow", "BtnTxt_BackArrow"), 1);
		MenuArt(ui.controlsGuiPrefab, "control_normalBG", "control_normal", "control_expertBG", "control_expert");

		var instructions = Make.Ui<InstructionsUI>("instructions", 2, "Btn_TrackSelected", "Btn_Track1", "Btn_Track2", "Btn_Track3",
			"Btn_Track4", "Btn_LeftArrow", "Btn_RightArrow", "Txt_TrackDescription", "Txt_DifficultyTxt", "Txt_EasyDifficulty",
			"Btn_BackArrow", "BtnTxt_BackArrow", "Btn_Go");
		// Range(1, 4) yields 1 to 4, giving four images named Opponent1 to Opponent4, one per
		// track button.
		instructions.opponentImages = Enumerable.Range(1, 4).Select(i => new Texture2D(1, 1) { name = "Opponent" + i }).ToArray();
		instructions.lockedTrackImage = new Texture2D(1, 1) { name = "LockedTrack" };
		instructions.frameSteps = new[] { 1.5f, 1.6f, 1.7f, 1.8f };
		ui.instructionsGUIPrefab = MenuDepth(instructions, 1);

		ui.modeSelectPrefab = MenuDepth(Make.Ui<ModeUI>("mode", 1, "Btn_PlayNow", "BtnTxt_PlayNow", "Btn_Login", "BtnTxt_Login",
			"BtnTxt_Or", "Txt_Or", "BtnTxt_SignUp", "BtnTxt_ToInviteYourFriends", "BtnTxt_PrivateRoom", "Btn_Practice",
			"Btn_BackArrow", "BtnTxt_BackArrow"), 1);
		var lobby = Make.Ui("otherUser", 3, new[] { "Txt_Username", "ContenderPreloaderBkgrnd", "ContenderPreloaderHighlight",
			"Txt_Contender", "LoadingBarBkgrnd", "LoadingBar", "LoadingBarArrow", "Btn_BackArrow", "BtnTxt_BackArrow" },
			typeof(OtherUserUI), typeof(PublicLobbyUI));
		MenuArt(lobby, "ContenderPreloaderBkgrnd", "ContenderPreloaderHighlight", "LoadingBarBkgrnd", "LoadingBar", "LoadingBarArrow");
		ui.otherUserPrefab = MenuDepth(lobby, 1);

		var code = Make.Ui<EnterCodeUI>("EnterCode", 0.5f, "Txt_Code*", "Txt_Invalid", "Txt_Success", "Btn_Submit", "Btn_Back");
		code.blackGuardSFX = Make.Sound("BlackGuardUnlocked");
		code.secretColorSFX = Make.Sound("SecretColorUnlocked");
		code.homingDiscSFX = Make.Sound("HomingDiscUnlocked");
		// Dialogs at depth -1 draw over the screens at depth 1.
		ui.enterCodeGuiPrefab = MenuDepth(code, -1);

		var quality = Make.Ui<QualitySettingsUI>("QualitySettings", 1, "QualitySelect", "Btn_Normal", "Btn_HD", "Btn_Ok");
		quality.frameStart = 0.5f;
		quality.frameSteps = new[] { 0.6f, 0.9f };
		MenuArt(quality, "QualitySelect");
		ui.qualitySettingsPrefab = MenuDepth(quality, -1);
		menuUi = ui;

		// Objects kept for one render mode only, and a title flash that plays once and goes.
		menuHdOnly = Host.Prefab("GlowBackdropHD", typeof(RenderModeFX));
		// The HD backdrop is limited to HD mode. The normal backdrop keeps its default restrictTo
		// value.
		menuHdOnly.GetComponent<RenderModeFX>().restrictTo = CustomizationMgr.RenderMode.HD;
		menuNormalOnly = Host.Prefab("FlatBackdropNormal", typeof(RenderModeFX));
		// The one-shot intro sits at depth 2, behind the screens at depth 1.
		menuIntro = MenuDepth(Make.Ui("MenuIntro", 1.5f, new[] { "Txt_MenuIntro" }, typeof(OneShotUI)), 2).gameObject;

		Play.Level("DiscMainMenu", MainMenu);
		// The guest quick-play level: the lobby's help box and the mouse-focus prompt.
		Play.Level("GuestQuickPlay", () => new GameObject("MultiplayerMainLobby", typeof(MultiplayerMainLobby), typeof(FocusUI)));
	}

	// A screen prefab drawn at this GUI depth (lower is in front: dialogs over the menu screens).
	static AnimationFX MenuDepth(Component screen, int depth)
	{
		// The screen must carry an AnimationFX, or GetComponent returns null and the next line
		// throws. The AnimationFX is returned so callers can store it straight into a prefab
		// field.
		var fx = screen.GetComponent<AnimationFX>();
		fx.depth = depth;
		return fx;
	}

	static AnimationFX MenuScreen(string name, float length, params string[] ids)
	{
		return MenuDepth(Make.Ui(name, length, ids), 1);
	}

	// Picture layers (highlights, panels): drawn, not clicked, no text.
	static void MenuArt(Component screen, params string[] ids)
	{
		foreach (string id in ids)
		{
			// Each id must name an existing layer in the screen's animation data. Each named layer
			// then stops being clickable or readable, gets a 1 by 1 image, and loses its default
			// text.
			AnimationData.Layer l = screen.GetComponent<AnimationFX>().data.FindLayer(id);
			l.isButton = l.isReadableText = false;
			l.image = new Texture2D(1, 1);
			l.text.defaultText = null;
		}
	}

	static Transform MenuSpot(string name, Vector3 position, Vector3 euler)
	{
		var t = new GameObject(name).transform;
		t.position = position;
		t.rotation = Quaternion.Euler(euler);
		return t;
	}

	static void MainMenu()
	{
		var cam = new GameObject("Main Camera", typeof(Camera), typeof(GlowEffect), typeof(CameraQualityFX)) { tag = "MainCamera" };
		// The glow effect is given its shader by name.
		cam.GetComponent<GlowEffect>().shader = Shader.Find("Hidden/Glow");
		cam.transform.parent = MenuSpot("CameraRig", Vector3.zero, Vector3.zero);
		new GameObject("Sun", typeof(LensFlare)).transform.position = new Vector3(0, 3, 30);
		// These are copies of the prefabs RegisterMenu built, so each visit to the menu gets fresh
		// instances.
		Object.Instantiate(menuHdOnly);
		Object.Instantiate(menuNormalOnly);
		Object.Instantiate(menuIntro);

		var fx = new GameObject("MainMenuFX", typeof(MainMenuFX)).GetComponent<MainMenuFX>();
		fx.dollyIntro = MenuSpot("DollyIntro", new Vector3(0, 1, -2), new Vector3(5, 0, 0));
		fx.dollyTitle = MenuSpot("DollyTitle", new Vector3(1, 1.6f, -4), new Vector3(8, -10, 0));
		fx.dollyCustomization = MenuSpot("DollyCustomization", new Vector3(-0.6f, 1.4f, -2.5f), new Vector3(6, 12, 0));
		// Each dolly is a bare transform with a position and Euler angles. DollyHidden, for
		// example, sits 8 up and 10 back, pitched down 40 degrees.
		fx.dollyHidden = MenuSpot("DollyHidden", new Vector3(0, 8, -10), new Vector3(40, 0, 0));
		fx.dollyLobby = MenuSpot("DollyLobby", new Vector3(0, 1.8f, -6), new Vector3(6, 0, 0));
		fx.dollyWalking = MenuSpot("DollyWalking", new Vector3(0, 1.5f, -5), new Vector3(5, 0, 0));
		fx.remoteRoot = MenuSpot("RemoteRoot", new Vector3(2, 0, 1), new Vector3(0, 200, 0));
		fx.mainMenuMusic = Make.Sound("MainMenuMusic", 60);
		// The pose must exist before discRoot, because the menu disc hangs from the pose copy's
		// disc port joint.
		fx.gladiatorPose = MenuPose();
		fx.discRoot = MenuDisc(fx.gladiatorPose.GetComponent<GladiatorRig>().discPortJoint);

		// The menu UI is copied from its prefab and renamed to drop the clone suffix.
		var ui = (MainMenuUI)Object.Instantiate(menuUi);
		ui.name = "MainMenuUI";
	}

	// The male model standing in the scene, with the menu's own clips.
	static Animation MenuPose()
	{
		// Instantiating the Animation copies the whole actor object and returns the copy's
		// Animation. The clips added below therefore change only this copy, which already holds
		// the rig's idle and derez clips.
		var anim = (Animation)Object.Instantiate(MenuActor("MaleFX").animation);
		anim.name = "GladiatorPose";
		// Each menu clip is added under its own name so MainMenuFX-style callers can play it by
		// that name.
		foreach (var c in new[] { Make.Clip("ButterflyDiscChargeAttack", 2.5f), Make.Clip("IdleReady", 2, WrapMode.Loop),
			Make.Clip("WalkFwd", 1, WrapMode.Loop), Make.Clip("femaleWalk", 1, WrapMode.Loop), Make.Clip("CheckSelf", 2) })
			anim.AddClip(c, c.name);
		return anim;
	}

	// An actor asset of the published game (Scenes.Actors.cs).
	static GameObject MenuActor(string name)
	{
		// Searches every bundle's assets in order. First throws InvalidOperationException when no
		// asset has the name, and the cast fails if the match is not a GameObject.
		return (GameObject)Play.PublishData().bundles.SelectMany(b => b.assets).First(a => a.name == name);
	}

	static Transform MenuDisc(Transform port)
	{
		var disc = new GameObject("MenuDisc").transform;
		var mesh = new GameObject("DiscMesh", typeof(MeshFilter), typeof(MeshRenderer));
		mesh.GetComponent<Renderer>().sharedMaterial = Make.Material("DiscGlow");
		mesh.transform.parent = disc;
		// The disc is parented to the port with zero local offset and identity rotation, so it
		// sits exactly on the joint and turns with it.
		disc.parent = port;
		disc.localPosition = Vector3.zero;
		disc.localRotation = Quaternion.identity;
		return disc;
	}
}
