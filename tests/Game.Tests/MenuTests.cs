/*
 * Drives the main menu through the Run harness with scripted clicks, waits, mouse moves and typed
 * text. It then checks the menu's State string, the objects Unity reports and the text captured by
 * "screen" dumps. The static helpers look objects up fresh on every call, so a reference is only
 * held across a swap where a test means to prove the old object was destroyed. Each test starts
 * its own run, most with "--editor", and its waits must be long enough for menu transitions to
 * finish before the next assertion.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Returns the first active object of type T, or null when none exists; the tests rely on that
	/// null to assert a UI has closed.
	/// </summary>
	static T Find<T>() where T : Object { return (T)Object.FindObjectOfType(typeof(T)); }
	static string State() { return Find<MainMenuUI>().State(); }
	/// <summary>
	/// Scans every GameObject for an exact name match and yields null when none matches, so
	/// Assert.Null can show a backdrop was never spawned.
	/// </summary>
	static GameObject Named(string name) { return Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().FirstOrDefault(g => g.name == name); }
	static MainMenuFX Fx { get { return Find<MainMenuFX>(); } }

	static void Hover(string id)
	{
		// Play.Screen(id) is indexed by the same id to reach that element's image centre.
		Vector3 c = Play.Screen(id)[id].ImageCenter;
		// The y value is flipped against Screen.height before the mouse command, so the two
		// measure y from opposite edges; on a 768-high screen a centre at y 200 is sent as 568.
		Run.Do("mouse " + c.x + " " + (Screen.height - c.y));
	}

	// J6: intro flourish, title, the screens forward and back, then the walk into the light starts
	// the single-player match.
	[Fact]
	public void MenuWalksToASinglePlayerMatch()
	{
		Run.Start("--editor");
		Run.Do("wait 1s");
		// One second in, the intro is still playing and no TitleUI exists yet; one more second and
		// the title state is up.
		Assert.True(Fx.isPlayingIntro);
		Assert.Null(Find<TitleUI>());
		Run.Do("wait 1s", "screen");
		Assert.Equal("title", State());
		// Saw matches the text of the last "screen" dump, which lists each button in brackets
		// followed by its label text.
		Assert.True(Run.Saw("title: [Btn_Play] [Btn_Fullscreen] BtnTxt_Fullscreen=\"Full Screen\""));

		// Toggling fullscreen also relabels the same button from "Full Screen" to "Windowed".
		Run.Do("click Btn_Fullscreen", "wait 2", "screen");
		Assert.True(Screen.fullScreen);
		Assert.True(Run.Saw("BtnTxt_Fullscreen=\"Windowed\""));

		// Each screen is entered and then left with the back arrow, so back is checked at every
		// depth: title, genderColor, controls, then instructions reached without backing out.
		Run.Do("click Btn_Play", "wait 2", "click Btn_BackArrow", "wait 2");
		Assert.Equal("title", State());
		Run.Do("click Btn_Play", "wait 2", "click Btn_Go", "wait 2", "click Btn_BackArrow", "wait 2");
		Assert.Equal("genderColor", State());
		Run.Do("click Btn_Go", "wait 2", "click Btn_MouseBG", "wait 2", "click Btn_BackArrow", "wait 2");
		Assert.Equal("controls", State());
		Run.Do("click Btn_MouseBG", "wait 2", "screen");
		Assert.Equal("instructions", State());
		Assert.True(Run.Saw("instructions: [Btn_BackArrow] BtnTxt_BackArrow=\"Back\" [Btn_Go]"));

		// Go on instructions removes the title UI but stays in DiscMainMenu while the walk-forward
		// pose plays; only after four more seconds does the cutscene level load.
		Run.Do("click Btn_Go", "wait 2s");
		Assert.Null(Find<TitleUI>());
		Assert.Equal("DiscMainMenu", Application.loadedLevelName);
		Assert.True(Fx.gladiatorPose["WalkFwd"].enabled);
		Run.Do("wait 4s");
		Assert.True(Run.Saw("[level] CutScene-Intro"));
		// Starting the single-player match leaves Sentry as the forward actor and the game at
		// level 1.
		Assert.Equal(DDGame.Actor.Sentry, DDGame.Inst.forwardActor);
		Assert.Equal(1, DDGame.Inst.Level);
	}

	// The menu comes back at the state DDGame keeps, without the intro.
	[Fact]
	public void MenuReopensAtTheKeptState()
	{
		Run.Start("--editor");
		Run.Do("wait 3s");
		// Writing MainMenuState before reloading the scene makes the menu open straight at that
		// state, with no intro and the camera parked at DollyHidden.
		DDGame.Inst.Attribs["MainMenuState"] = "controls";
		Application.LoadLevel("DiscMainMenu");
		Run.Do("wait 3");
		Assert.False(Fx.isPlayingIntro);
		Assert.Equal("controls", State());
		Assert.Equal(Named("DollyHidden").transform.position, Camera.main.transform.position);
	}

	// J7: colour and gender swap the menu model; Go saves to the portal.
	[Fact]
	public void GenderAndColourSwapTheModelAndGoSaves()
	{
		Run.Start();
		// Btn_Color3 yields palette index 2, so the colour buttons count from one and the palette
		// from zero.
		Run.Do("wait 3s", "click Btn_Play", "wait 2", "click Btn_Color3", "wait 5");
		Assert.Equal(2, CustomizationMgr.Inst.glowColor);
		// The chosen palette entry is pushed into the first player material's _GlowColor.
		Assert.Equal(CustomizationMgr.Inst.palette[2], CustomizationMgr.Inst.playerMaterials[0].GetColor("_GlowColor"));
		Animation male = Fx.gladiatorPose;
		Assert.Equal("MaleFX(Clone)", male.name);
		Assert.True(DDGame.Inst.AssetsFor(DDGame.Actor.Male).IsLoaded);

		Run.Do("click Btn_GenderFemale", "wait 5");
		Animation female = Fx.gladiatorPose;
		Assert.True(CustomizationMgr.Inst.IsFemale);
		Assert.Equal("FemaleFX(Clone)", female.name);
		// The old male model was destroyed; Unity's bool conversion reports a destroyed Object as
		// false even though the reference is still held.
		Assert.False(male);
		Assert.NotNull(female["femaleWalk"]);
		// Swapping models reparents the disc root onto the new rig's disc port joint.
		Assert.Same(female.GetComponent<GladiatorRig>().discPortJoint, Fx.discRoot.parent);

		Run.Do("click Btn_Go", "wait 2");
		Assert.Equal("controls", State());
		// Go saves by sending DDGame's JSON to the portal's storeData and moves on to controls.
		Assert.True(Run.Saw("[portal] storeData " + DDGame.Inst.ToJson));
	}

	// J8: the three codes unlock their extras one banner at a time; used and wrong codes say so.
	[Fact]
	public void SecretCodesUnlockOnce()
	{
		Run.Start("--editor");
		// The code dialog plays its unlock clip while the BlackGuard model is swapped in, then
		// closes itself about a second later.
		Run.Do("wait 3s", "click Btn_EnterCode", "wait 1s", "type shieldwall", "click Btn_Submit", "wait 5");
		Assert.True(CustomizationMgr.Inst.isBlackGuard);
		Assert.Equal("BlackGuardFX(Clone)", Fx.gladiatorPose.name);
		Assert.Contains(Find<EnterCodeUI>().GetComponents(typeof(AudioSource)).Cast<AudioSource>(), s => s.isPlaying && s.clip.name == "BlackGuardUnlocked");
		Run.Do("wait 1s");
		Assert.Null(Find<EnterCodeUI>());

		Run.Do("click Btn_EnterCode", "wait 1s", "type paintbucket", "click Btn_Submit", "wait 1.5s");
		Assert.True(CustomizationMgr.Inst.usingSecretColor);
		// Two unlock banners coexist, and the minimum animation time of 0 shows one still waiting
		// while the other plays.
		Assert.Equal(2, Object.FindObjectsOfType(typeof(UnlockUI)).Length);
		Run.Do("screen");
		Assert.True(Run.Saw("Txt_SecondLine=\"A secret colour is now yours.\""));
		Assert.Equal(0, Object.FindObjectsOfType(typeof(UnlockUI)).Cast<UnlockUI>().Min(u => u.GetComponent<AnimationFX>().time));

		Run.Do("click Btn_EnterCode", "wait 1s", "type seekerloop", "click Btn_Submit", "wait 1.5s");
		Assert.True(CustomizationMgr.Inst.homingDisc);
		// The same code a second time reports it was already used; typing "x" into the still-open
		// dialog then gives the invalid message.
		Run.Do("click Btn_EnterCode", "wait 1s", "type seekerloop", "click Btn_Submit", "wait 2", "screen");
		Assert.True(Run.Saw("Txt_Success=\"That code has already been used.\""));
		Run.Do("type x", "click Btn_Submit", "wait 2", "screen");
		Assert.True(Run.Saw("Txt_Invalid=\"Invalid code. Try again.\""));
		Run.Do("click Btn_Back", "wait 2");
		Assert.Null(Find<EnterCodeUI>());
		Assert.Equal("title", State());

		// After sixteen more seconds every unlock banner has finished and removed itself.
		Run.Do("wait 16s");
		Assert.Empty(Object.FindObjectsOfType(typeof(UnlockUI)));
	}

	// J9: Normal and HD switch the render mode, the camera glow and the quality level; the next
	// scene follows the mode.
	[Fact]
	public void QualitySettingsSwitchRenderMode()
	{
		Run.Start("--editor");
		// Normal turns the camera glow off and drops quality to Fastest; HD turns it back on at
		// Good.
		Run.Do("wait 3s", "click Btn_Quality", "wait 1s", "click Btn_Normal", "wait 2");
		Assert.Equal(CustomizationMgr.RenderMode.Normal, CustomizationMgr.Inst.renderMode);
		Assert.False(Camera.main.GetComponent<GlowEffect>().enabled);
		Assert.Equal(QualityLevel.Fastest, QualitySettings.currentLevel);
		Run.Do("click Btn_HD", "wait 2");
		Assert.True(Camera.main.GetComponent<GlowEffect>().enabled);
		Assert.Equal(QualityLevel.Good, QualitySettings.currentLevel);
		Run.Do("click Btn_Normal", "wait 2", "click Btn_Ok", "wait 2");
		Assert.Null(Find<QualitySettingsUI>());

		// Reloading the menu after leaving Normal selected spawns the flat backdrop instead of the
		// HD glow backdrop.
		Application.LoadLevel("DiscMainMenu");
		Run.Do("wait 3");
		Assert.False(Camera.main.GetComponent<GlowEffect>().enabled);
		Assert.Null(Named("GlowBackdropHD(Clone)"));
		Assert.NotNull(Named("FlatBackdropNormal(Clone)"));
	}

	// J10: hovering a panel fades it in; the mouse panel picks Simple, the keyboard panel Expert.
	[Fact]
	public void ControlsPanelsFadeAndPickTheMode()
	{
		Run.Start("--editor");
		Run.Do("wait 3s", "click Btn_Play", "wait 2", "click Btn_Go", "wait 2");
		// The controls UI's AnimationFX holds one fade state per panel, indexed by name.
		var controls = Find<ControlsUI>().GetComponent<AnimationFX>();
		Hover("Btn_MouseBG");
		Run.Do("wait 1s");
		// After a second of hovering, the mouse panel's fade stops at 0.6 and the keyboard panel
		// has not moved.
		Assert.Equal(0.6f, controls["control_normalBG"].time);
		Assert.Equal(0f, controls["control_expertBG"].time);
		Hover("Btn_KeyboardBG");
		Run.Do("wait 0.3s");
		// Hovering away for 0.3 s fades the normal panel back down: 0.6 less 0.3 is about 0.3,
		// inside the 0.25–0.35 range.
		Assert.InRange(controls["control_normalBG"].time.Value, 0.25f, 0.35f);

		// Clicking a panel both sets the control mode and advances to instructions, so going back
		// and clicking the mouse panel switches to Simple.
		Run.Do("click Btn_KeyboardBG", "wait 2");
		Assert.Equal(CustomizationMgr.ControlMode.Expert, CustomizationMgr.Inst.controls);
		Assert.Equal("instructions", State());
		Run.Do("click Btn_BackArrow", "wait 2", "click Btn_MouseBG", "wait 2");
		Assert.Equal(CustomizationMgr.ControlMode.Simple, CustomizationMgr.Inst.controls);
	}
}
