using UnityEngine;
using Xunit;

public class BootTests
{
	// J1: the player retains the common bundle and opens the main menu, whatever the editor flags.
	[Fact]
	public void PlayerLoadsTheCommonBundleAndTheMenu()
	{
		Run.Start("--startInArena", "--quickMultiplayer");
		Run.Do("wait 3");
		Assert.True(ResourceMgr.Inst.Find<AssetBundleResource>(Play.Bundle).IsLoaded);
		Assert.Equal("DiscMainMenu", Application.loadedLevelName);
		Assert.True(Run.Saw("[level] Boot\n"));
	}

	// In the editor Bootstrap's flags pick the first level.
	[Theory]
	[InlineData("DiscMainMenu")]
	[InlineData("GuestQuickPlay", "--quickMultiplayer")]
	public void EditorFlagsPickTheFirstLevel(string level, params string[] flags)
	{
		Run.Start(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Prepend(flags, "--editor")));
		Run.Do("wait 3");
		Assert.Equal(level, Application.loadedLevelName);
	}

	// Male has no sound set of his own.
	[Theory]
	[InlineData(DDGame.Actor.Rinzler)]
	[InlineData(DDGame.Actor.Male)]
	public void EditorStartInArenaGoesStraightIntoAMatch(DDGame.Actor opponent)
	{
		Run.Start("--editor", "--startInArena", "--opponent=" + opponent);
		Run.Do("wait 10");
		Assert.Equal("DiscArena", Application.loadedLevelName);
		Assert.Equal(opponent, DDGame.Inst.forwardActor);
		Assert.Equal(DDGame.Actor.Male, DDGame.Inst.reverseActor);
		Assert.False(Run.Saw("[level] DiscMainMenu"));
	}
}
