using UnityEngine;
using Xunit;

public class AchievementTests
{
	// Each de-rez is saved at once; only the exact milestone counts reach the portal as an event.
	[Fact]
	public void DerezMilestonesAreSavedAndReported()
	{
		Run.Start();
		Run.Do("wait 60");
		AchievementMgr.Inst.FromMask(3 << 2);
		AchievementMgr.Inst.OpponentDerezzed();
		Assert.True(Run.Saw("[portal] storeData {"));
		Assert.False(Run.Saw("submitGameEvent"));
		AchievementMgr.Inst.OpponentDerezzed();
		Assert.True(Run.Saw("[portal] submitGameEvent 5 opponents de-rezzed"));
		Assert.Equal(5, AchievementMgr.Inst.ToMask >> 2);
	}
}
