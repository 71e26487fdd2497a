/*
 * Plays a cutscene's court sound once at Start. It decides between single player and multiplayer,
 * puts the matching clip on the attached AudioSource and starts it with either a delay or a start
 * offset. A separate crowd clip plays through Jukebox when the remote actor is Rinzler.
 */
using System;

using UnityEngine;

[Serializable]
public class CutsceneSFX : MonoBehaviour
{
    public bool intro;
    public AudioClip courtLinkingSFX;
    public float courtLinkingSFXDelay;
    public AudioClip courtBreakingSFX;
    public float courtBreakingSFXDelay;

    public AudioClip courtLinkingMPSFX;
    public float courtLinkingMPSFXDelay;

    public AudioClip rinzlerBoos;
    public float rinzlerBoosSFXDelay;

    AudioSource mSource;

    bool IsSinglePlayer()
    {
        // With no DDGame instance it falls back to the loaded level name, so every level other
        // than the multiplayer intro cutscene counts as single player.
        return (DDGame.Inst != null) ? DDGame.Inst.IsSinglePlayer : (Application.loadedLevelName != "CutScene-Intro-multiplayer");
    }

    public virtual void Start()
    {
        mSource = (AudioSource) GetComponent(typeof(AudioSource));
        mSource.loop = false;

        // This crowd clip is independent of the court sound below and is skipped when its clip
        // field is empty.
        if (DDGame.Inst != null && DDGame.Inst.RemoteActor == DDGame.Actor.Rinzler && rinzlerBoos != null)
        {
            Jukebox.Inst.PlayOnAlternateChannel(rinzlerBoos, rinzlerBoosSFXDelay);
        }

        if (IsSinglePlayer()) SinglePlayerSFX(); else MultiPlayerSFX();
    }

    public virtual void SinglePlayerSFX() {

        // intro selects the court linking clip; otherwise the court breaking clip plays.
        if (intro)
        {
            mSource.clip = courtLinkingSFX;
            mSource.priority = 128;

            // A positive delay is turned into samples for Play(ulong), which counts at 44.1 kHz,
            // so 0.5 s becomes 22050. A zero or negative value starts the clip at once, seeked to
            // the absolute value, so -1.5 starts 1.5 s into the clip.
            if (courtLinkingSFXDelay > 0)
            {
                mSource.Play((UInt64) (courtLinkingSFXDelay*44100));
            }
            else
            {
                mSource.time = Mathf.Abs(courtLinkingSFXDelay);
                mSource.Play();
            }
        }
        else
        {
            mSource.clip = courtBreakingSFX;
            mSource.priority = 128;

            if (courtBreakingSFXDelay > 0)
            {
                mSource.Play((UInt64) (courtBreakingSFXDelay*44100));
            }
            else
            {
                mSource.time = Mathf.Abs(courtBreakingSFXDelay);
                mSource.Play();
            }
        }
    }

    public virtual void MultiPlayerSFX() {

        mSource.clip = courtLinkingMPSFX;
        mSource.priority = 128;

        // The delay follows the same rule as in SinglePlayerSFX: positive values delay, and zero
        // or negative values seek into the clip.
        if (courtLinkingMPSFXDelay > 0)
        {
            mSource.Play((UInt64) (courtLinkingMPSFXDelay*44100));
        }
        else 
        {
            mSource.time = Mathf.Abs(courtLinkingMPSFXDelay);
            mSource.Play();
        }
    }
}
