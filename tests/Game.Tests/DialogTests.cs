using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DialogTests
{
	static T Find<T>() where T : Object { return (T)Object.FindObjectOfType(typeof(T)); }

	// J22: the dialogs open over the main menu, answer their buttons or Escape and close.
	[Fact]
	public void DialogsAnswerAndCloseOverTheMenu()
	{
		Run.Start("--editor");
		Run.Do("wait 3s");
		var answers = new List<string>();

		ConfirmUI.Show("RestartMatch", ok => answers.Add("confirm " + ok));
		ConfirmUI.Show("ReturnToMainMenu", ok => answers.Add("dropped"));
		Run.Do("wait 40", "screen", "click Btn_Yes", "wait 40");
		Assert.True(Run.Saw("Txt_FirstLine=\"Restart this match?\" [Btn_Yes] BtnTxt_Yes=\"Yes\" [Btn_No] BtnTxt_No=\"No\""));
		Assert.False(ConfirmUI.IsOpen);

		AlertUI.Show("Buffering", "LobbyTimeout", ok => answers.Add("alert " + ok));
		Run.Do("wait 40", "click Btn_No", "wait 40");
		Assert.False(AlertUI.IsOpen);

		SingleButtonUI.ShowSmallButton("LobbyTimeout", ok => answers.Add("single " + ok));
		Run.Do("wait 40");
		SingleButtonUI.Deactivated(true);
		Run.Do("click Btn_Ok", "key Escape");
		Assert.True(SingleButtonUI.IsOpen);
		SingleButtonUI.Deactivated(false);
		Run.Do("click Btn_Ok", "wait 40");
		Assert.False(SingleButtonUI.IsOpen);

		BufferingUI.Show();
		BufferingUI.Show();
		Run.Do("wait 2");
		Assert.Single(Object.FindObjectsOfType(typeof(BufferingUI)));
		BufferingUI.Hide();
		Run.Do("wait 2");
		Assert.False(BufferingUI.IsOpen);

		Assert.Equal(new[] { "confirm True", "alert False", "single True" }, answers);
		// The main menu was left where it was.
		Assert.Equal("title", Find<MainMenuUI>().State());
	}

	[Fact]
	public void EscapeClosesUnanswered()
	{
		Run.Start("--editor");
		Run.Do("wait 3s");
		var answers = new List<string>();
		ConfirmUI.Show("RestartMatch", ok => answers.Add("confirm"));
		AlertUI.Show("OK", "Buffering", ok => answers.Add("alert"));
		SingleButtonUI.ShowSmallButton("", ok => answers.Add("single"));
		Run.Do("wait 40", "key Escape", "wait 40");
		Assert.False(ConfirmUI.IsOpen || AlertUI.IsOpen || SingleButtonUI.IsOpen);
		SingleButtonUI.Disable();
		Assert.Empty(answers);
	}

	// The loading screen of a direct arena start lasts its time through the level load; the menu's
	// title flash plays once and goes.
	[Fact]
	public void LoadingAndOneShotScreensGoByThemselves()
	{
		Run.Start("--editor", "--startInArena");
		Run.Do("wait 2");
		Assert.NotNull(Find<LoadingUI>());
		Run.Do("wait 0.2s");
		Assert.Null(Find<LoadingUI>());

		Run.Start("--editor");
		Run.Do("wait 3");
		Assert.NotNull(Find<OneShotUI>());
		Run.Do("wait 2s");
		Assert.Null(Find<OneShotUI>());
	}

	// A layer with a single keyframe shows at its time; turned layers, text too, leave no matrix
	// behind them.
	[Fact]
	public void ScreenLayersDrawOneKeyLayersAndResetTheMatrix()
	{
		Run.Start("--editor");
		Run.Do("mouse 50 " + (Screen.height - 20));
		AnimationData d = Make.Data(1, "Btn_One", "Btn_Turned", "Txt_After");
		d.layers[0].keyFrames = new List<AnimationData.KeyFrame> { new AnimationData.KeyFrame() };
		for (int i = 1; i < 3; i++)
			d.layers[i].keyFrames = new List<AnimationData.KeyFrame> { new AnimationData.KeyFrame { degrees = 30 }, new AnimationData.KeyFrame { time = 1, degrees = 30 } };
		d = d.Clone(); // set up anew
		Assert.Same(d.layers[0], d.DoUpdate(0));
		d.DoGUI();
		Assert.Equal(Matrix4x4.identity, GUI.matrix);
	}

	// FocusUI in the quick-play lobby asks for the mouse while the cursor is not locked.
	[Fact]
	public void FocusUIRelocksTheCursor()
	{
		Run.Start("--editor", "--quickMultiplayer");
		Run.Do("wait 3");
		Assert.True(Screen.lockCursor);
		Screen.lockCursor = false; // the page lost the mouse
		Run.Do("wait 1");
		Assert.True(Screen.lockCursor);
	}
}
