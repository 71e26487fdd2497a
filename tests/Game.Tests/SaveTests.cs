/*
 * Sets gender, render mode, glow colour and achievement bits, captures DDGame's JSON, restarts
 * into fresh managers and loads it back. Checking the default first proves the restored values
 * come from the JSON.
 */
using UnityEngine;
using Xunit;

public class SaveTests
{
	// J5: gender, render mode, palette index, tournament flags and de-rez count survive a save.
	[Fact]
	public void SaveRoundTripsThroughJsonIntoFreshManagers()
	{
		Run.Start("--editor");
		Run.Do("wait 2");
		CustomizationMgr.Inst.SetGender(CustomizationMgr.Gender.Female);
		CustomizationMgr.Inst.renderMode = CustomizationMgr.RenderMode.Normal;
		CustomizationMgr.Inst.SetGlowColor(2);
		// The low two bits are the tournament flags and the count sits above them: 3 | 37 << 2 is
		// 3 + 148 = 151.
		AchievementMgr.Inst.FromMask(3 | 37 << 2); // both tournament flags, 37 de-rezzed
		int achievements = AchievementMgr.Inst.ToMask;
		string json = DDGame.Inst.ToJson;

		Run.Restart("--editor");
		Run.Do("wait 2");
		Assert.Equal(CustomizationMgr.Gender.Male, CustomizationMgr.Inst.gender);
		DDGame.Inst.FromJson(json);

		Assert.Equal(CustomizationMgr.Gender.Female, CustomizationMgr.Inst.gender);
		Assert.Equal(CustomizationMgr.RenderMode.Normal, CustomizationMgr.Inst.renderMode);
		Assert.Equal(2, CustomizationMgr.Inst.glowColor);
		Assert.True(AchievementMgr.Inst.WonTournament);
		Assert.Equal(achievements, AchievementMgr.Inst.ToMask);
		// Shifting right by two drops the flag bits: 151 >> 2 is 37.
		Assert.Equal(37, AchievementMgr.Inst.ToMask >> 2);
	}
}
