/*
 * Plays music tracks one after another. StartMusic turns the component on and starts the first
 * track, and Update picks a random track whenever the current one stops.
 */
using System;

using UnityEngine;

[Serializable]
public class LoopMultipleMusicTracksInRandomOrder : MonoBehaviour
{
    public AudioSource[] musicTracks;
	
	private AudioSource currTrack;
	private float randomNum;

	public virtual void StartMusic()
	{
		enabled = true;
		
		currTrack = musicTracks[0];
		currTrack.Play();
	}

	public virtual void Update()
	{
		if (currTrack.isPlaying == false)
		{
			currTrack = musicTracks[PullRandomMusicTrackNumber()];
			currTrack.Play();
		}
	}

	public virtual int PullRandomMusicTrackNumber()
	{
		randomNum = UnityEngine.Random.value;
		
		if (randomNum == 0)
		{
			return 0;
		}
		else
		{
			// Maps the value to an index. With 3 tracks, 0.5 gives ceil(1.5)-1 = 1 and 1.0 gives
			// 2. An exact 0 is caught above because it would give -1.
			return Mathf.CeilToInt(musicTracks.Length * randomNum) - 1;
		}
	}
}
