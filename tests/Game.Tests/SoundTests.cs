using UnityEngine;
using Xunit;

public class SoundTests
{
	// J23: music per scene, the cutscene's court sound, volume from the portal × in-game, mute.
	[Fact]
	public void MusicFollowsTheScenesAndVolumeFollowsThePortal()
	{
		Run.Start();
		Run.Do("wait 3s");
		AudioSource music = Jukebox.Inst.GetComponent<AudioSource>();
		Assert.Equal("MainMenuMusic", music.clip.name);
		Assert.True(music.isPlaying);

		Run.Do("send MinigameAPIWrapper listenAllFlash volume|0.5");
		Assert.Equal(0.5f, AudioListener.volume);
		((SPCyteraMgr)CyteraMgr.Inst).InGameVolumeChange(3);
		Assert.Equal(1f, AudioListener.volume);
		Jukebox.Inst.SetVolume(0.25f);
		Assert.Equal(0.25f, AudioListener.volume);
		Assert.True(Run.Saw("[portal] notifySiteThatGameVolumeHasChanged 0.25"));

		Run.Do("click Btn_Play", "wait 2", "click Btn_Go", "wait 2", "click Btn_MouseBG", "wait 2", "click Btn_Go", "wait 6s");
		Assert.Equal("CutScene-Intro", Application.loadedLevelName);
		Assert.Equal("SentrySFX", music.clip.name);
		AudioSource court = ((CutsceneSFX)Object.FindObjectOfType(typeof(CutsceneSFX))).GetComponent<AudioSource>();
		Assert.Equal("CourtLinking", court.clip.name);
		Assert.True(court.isPlaying);

		new GameObject("Mute", typeof(Mute));
		Run.Do("wait 1");
		Assert.Equal(0f, AudioListener.volume);
	}
}
