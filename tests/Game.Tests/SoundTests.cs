/*
 * One long run goes from menu to cutscene to arena, checking the Jukebox clip per scene, the
 * cutscene's court sound, how portal and in-game volume combine, the sounds a throw starts, and
 * both mute paths. TournamentTests.Until is reused to wait for each scene.
 */
using UnityEngine;
using Xunit;

public class SoundTests
{
	// J23: music per scene, the cutscene's court sound, volume from the portal × in-game, effects on
	// a throw, the HUD's mute and the Mute script.
	[Fact]
	public void MusicFollowsTheScenesAndVolumeFollowsThePortal()
	{
		Run.Start();
		Run.Do("wait 3s");
		AudioSource music = Jukebox.Inst.GetComponent<AudioSource>();
		Assert.Equal("MainMenuMusic", music.clip.name);
		Assert.True(music.isPlaying);

		Run.Do("send MinigameAPIWrapper listenAllFlash volume|0.5");
		// Portal 0.5 times in-game 3 is capped at 1; Jukebox.SetVolume instead sets the listener
		// directly and reports it to the portal.
		Assert.Equal(0.5f, AudioListener.volume);
		((SPCyteraMgr)CyteraMgr.Inst).InGameVolumeChange(3);
		Assert.Equal(1f, AudioListener.volume);
		Jukebox.Inst.SetVolume(0.25f);
		Assert.Equal(0.25f, AudioListener.volume);
		Assert.True(Run.Saw("[portal] notifySiteThatGameVolumeHasChanged 0.25"));

		Run.Do("click Btn_Play", "wait 2", "click Btn_Go", "wait 2", "click Btn_MouseBG", "wait 2", "click Btn_Go");
		TournamentTests.Until(() => Application.loadedLevelName == "CutScene-Intro");
		Run.Do("wait 1");
		Assert.Equal("SentrySFX", music.clip.name);
		AudioSource court = ((CutsceneSFX)Object.FindObjectOfType(typeof(CutsceneSFX))).GetComponent<AudioSource>();
		Assert.Equal("CourtLinking", court.clip.name);
		Assert.True(court.isPlaying);

		TournamentTests.Until(() => Application.loadedLevelName == "DiscArena" && MatchMgr.Inst.IsPlaying);
		Assert.Equal("SentrySFX", music.clip.name);
		Gladiator player = MatchMgr.Inst.Local.gladiator;
		AudioSource voice = player.GetComponentInChildren<GladiatorSFX>().GetComponent<AudioSource>();
		var flying = (AudioSource)player.OwnedDisc.GetComponents(typeof(AudioSource))[0];
		Assert.False(voice.isPlaying || flying.isPlaying);
		// A click in the arena throws the disc, starting both the gladiator's voice and the disc's
		// flying sound.
		Run.Do("mouse 512 300", "down", "up");
		Assert.True(voice.isPlaying);
		Assert.True(flying.isPlaying);

		Run.Do("click Btn_Mute");
		Assert.Equal(0f, AudioListener.volume);
		// The trailing newline makes this match a bare 0 and not the earlier 0.25 line.
		Assert.True(Run.Saw("[portal] notifySiteThatGameVolumeHasChanged 0\n"));
		Run.Do("click Btn_Mute");
		Assert.Equal(1f, AudioListener.volume);
		// Adding a GameObject with a Mute component silences the listener within a second.
		new GameObject("Mute", typeof(Mute));
		Run.Do("wait 1");
		Assert.Equal(0f, AudioListener.volume);
	}
}
