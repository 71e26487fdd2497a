/*
 * Plays disc sound effects in response to disc event messages. One-shot events pick a random clip
 * from their array and play it on the non-looping AudioSource. Flying starts a separate looping
 * source and grabbing stops it. Start has to find both sources before any event arrives.
 */
using System;

using UnityEngine;

[Serializable]
public class DiscSFX : MonoBehaviour
{
    public AudioClip[] ricochet;
    public AudioClip[] strike;
    public AudioClip[] deflect;
    public AudioClip[] catchingDisc;
    public AudioClip[] hitForceField;

    AudioSource mSource;
    AudioSource mLoop; 

    public virtual void Start()
    {
        // Sources are sorted by their loop flag; if there are several of one kind, the last one
        // found wins.
        foreach (AudioSource audio in GetComponents(typeof(AudioSource)))
        {
            if (audio.loop)
            {
                mLoop = audio;
            }
            else
            {
                mSource = audio;
            }
        }

        // In Unity a lower number means a higher priority, so the flight loop (8) outranks the
        // one-shots (128).
        mLoop.priority = 8;
        mSource.priority = 128;
    }

    public virtual void OnDiscRicochet(Disc disc)
    {
        PlayClip(RandomClip(ricochet));
    }

    public virtual void OnDiscHit(Disc disc)
    {
        PlayClip(RandomClip(strike));
    }

    public virtual void OnDiscDeflect(Disc disc)
    {
        PlayClip(RandomClip(deflect));
    }

    public virtual void OnDiscFlying(Disc disc)
    {
        mLoop.Play();
    }

    public virtual void OnDiscGrab(Disc disc)
    {
        PlayClip(RandomClip(catchingDisc));
        mLoop.Stop();
    }

    public virtual AudioClip RandomClip(AudioClip[] clipArray)
    {
        // An empty array always throws.
        return clipArray[UnityEngine.Random.Range(0, clipArray.Length)];
    }

    public virtual void PlayClip(System.Object clip)
    {
        // Stopping first cuts off a clip that is still playing, so a new event replaces it instead
        // of overlapping it.
        mSource.Stop();
        mSource.clip = (AudioClip) clip;
        mSource.Play();
    }
}
