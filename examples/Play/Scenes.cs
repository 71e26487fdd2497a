// The placeholder scenes the game loads, laid out as the game's scripts read them.
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	public static void Register()
	{
		// Boot is registered first, and then every static, non-public, parameterless method whose
		// name starts with Register runs, in name order. This method is public, so the NonPublic
		// filter keeps it out of the loop and it never calls itself.
		Play.Level("Boot", Boot, null);
		foreach (var register in typeof(Scenes).GetMethods(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic)
			.Where(m => m.Name.StartsWith("Register") && m.GetParameters().Length == 0).OrderBy(m => m.Name))
			register.Invoke(null, null);
	}

	// The boot scene: Bootstrap and the managers, kept for the whole run.
	static void Boot()
	{
		var dialogs = new {
			confirm = Make.Ui<ConfirmUI>("ConfirmUI", 0.5f, "Txt_FirstLine", "Btn_Yes", "BtnTxt_Yes", "Btn_No", "BtnTxt_No"),
			alert = Make.Ui<AlertUI>("AlertUI", 0.5f, "Txt_Confirmation_AlertUI", "Txt_FirstLine_AlertUI", "Btn_Yes", "BtnTxt_OK", "Btn_No"),
			buffering = Make.Ui<BufferingUI>("BufferingUI", 0.5f, "Txt_FirstLine"),
			single = Make.Ui<SingleButtonUI>("SingleButtonUI", 0.5f, "Txt_FirstLine", "Btn_Ok", "BtnTxt_SinglePlayer") };

		var game = new GameObject("Game", typeof(AudioSource), typeof(DDGame), typeof(Jukebox), typeof(CustomizationMgr),
			typeof(AchievementMgr), typeof(UnlockMgr), typeof(LocalizationMgr));
		var dd = game.GetComponent<DDGame>();
		dd.confirmGUIPrefab = dialogs.confirm;
		dd.alertUIPrefab = dialogs.alert;
		dialogs.alert.closingSpeed = -1;
		dd.bufferingGUIPrefab = dialogs.buffering;
		dd.singleButtonGUIPrefab = dialogs.single;
		dd.guiPopup = Host.Prefab("GuiPopup", typeof(GuiPopupFX)).GetComponent<GuiPopupFX>();

		var resources = game.GetComponent<ResourceMgr>();
		resources.publishData = Play.PublishData();
		resources.dependencyGraph = Play.DependencyGraph();

		var custom = game.GetComponent<CustomizationMgr>();
		custom.palette = new[] { new Color(0, 0.8f, 1, 1), new Color(1, 0.6f, 0, 1), new Color(0.2f, 1, 0.3f, 1), new Color(1, 1, 1, 1) };
		custom.blackGuardColor = new Color(1, 0.1f, 0.1f, 1);
		custom.secretColor = new Color(1, 0, 1, 1);
		custom.playerMaterials = new[] { Make.Material("PlayerGlow") };

		var alternate = new GameObject("JukeboxAlternate", typeof(AudioSource));
		// Parenting under Game ties the alternate channel's lifetime to Game's, so destroying Game
		// destroys it too.
		alternate.transform.parent = game.transform;
		game.GetComponent<Jukebox>().alternateChannel = alternate.GetComponent<AudioSource>();
		game.GetComponent<UnlockMgr>().notificationPrefab = Make.Ui("UnlockNotification", 0.5f,
			new[] { "Txt_TrackUnlocked", "Txt_SecondLine" }, typeof(UnlockUI));

		// Exactly one of the two platform types is created, and the --multiplayer flag chooses
		// which.
		new GameObject("Cytera", Play.Has("--multiplayer") ? typeof(MultiplayerPlatform) : typeof(SPCyteraMgr));
		new GameObject("MinigameAPIWrapper", typeof(MinigameAPIWrapper));

		var boot = new GameObject("Bootstrap", typeof(Bootstrap)).GetComponent<Bootstrap>();
		boot.loadingPrefab = Host.Prefab("LoadingUI", typeof(LoadingUI)).GetComponent<LoadingUI>();
		boot.startInArena = Play.Has("--startInArena");
		boot.quickMultiplayer = Play.Has("--quickMultiplayer");
		// Enum.Parse is case-sensitive here and throws ArgumentException when the opponent option
		// names no DDGame.Actor member; Sentry is passed as the fallback.
		boot.opponent = (DDGame.Actor)Enum.Parse(typeof(DDGame.Actor), Play.Option("opponent", "Sentry"));
	}
}
