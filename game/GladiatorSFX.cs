/*
 * Each event handler plays a sound on the one AudioSource that Start finds, so Start must run
 * before any event arrives. Most handlers pick a random clip from the array for that event and
 * play it with PlayOneShot, so sounds can overlap. Footfalls go through PlayClip instead, which
 * replaces the source's main clip. The gladiator's actor and power-up state decide which array is
 * used, and a captured power-up's sound is picked by its type rather than at random.
 */
using System;

using UnityEngine;

/// <summary>
/// Plays fighter sounds; each array needs at least one clip for any event that uses it.
/// </summary>
[Serializable]
public class GladiatorSFX : MonoBehaviour
{
    public AudioClip[] footfalls;
    public AudioClip[] footHittingWall;
    public AudioClip[] jump;
    public AudioClip[] landFromJump;
    public AudioClip[] stunned;
    public AudioClip[] stunnedFemale;
    public AudioClip[] smacked;
    public AudioClip[] smackedFemale;
    public AudioClip[] powerUpEffect;
    public AudioClip[] derez;
    public AudioClip[] derezPlayerWon;
    public AudioClip[] derezPlayerLost;
    public AudioClip[] charging;
    public AudioClip[] loopKick;
    public AudioClip[] fullyCharged;
    public AudioClip[] catchDisc;
    public AudioClip[] throwDisc;
    public AudioClip[] throwDeadlyShot;
    public AudioClip[] throwAccelShot;
    public AudioClip[] throwHomingShot;
    public AudioClip[] stunnedCrowdCheer;
    public AudioClip[] hitWithPowerUpCrowdCheer;
    public AudioClip[] lowHealthCrowdCheer;
    public AudioClip[] winMatch;
    public AudioClip[] winTournament;

    /// <summary>
    /// This is the only source every handler plays through; if the object has no AudioSource, every
    /// event throws.
    /// </summary>
    AudioSource mSource;

    public virtual void Start()
    {
        mSource = (AudioSource) GetComponent(typeof(AudioSource));
    }

    public virtual void OnGladiatorJump(Gladiator g)
    {
        // Loop kicking swaps the normal jump sound for the loop kick set.
        if (g.IsLoopKicking) {

            mSource.PlayOneShot(RandomClip(loopKick));
        }
        else
        {
            mSource.PlayOneShot(RandomClip(jump));
        }
    }

    public virtual void OnGladiatorWallRun(Gladiator g)
    {
        mSource.PlayOneShot(RandomClip(footHittingWall));
    }

    public virtual void OnGladiatorCharge(Gladiator g)
    {
        mSource.PlayOneShot(RandomClip(charging));
    }

    public virtual void OnGladiatorStunned(Gladiator g)
    {
        // Male gets the stunned set and every other actor gets the female set.
        if (g.Actor == DDGame.Actor.Male)
        {
            mSource.PlayOneShot(RandomClip(stunned));
        }
        else
        {
            mSource.PlayOneShot(RandomClip(stunnedFemale));
        }
        
        // Crowd cheer depends on the power-up the stunned gladiator has in use.
        switch (g.InUsePowerUp)
        {
            // These three power-up types share the power-up cheer, and any other value falls to
            // the plain stunned cheer.
            case PowerUp.Type.AccelShot:
            case PowerUp.Type.SuperShot:
            case PowerUp.Type.HomingDisc:
                mSource.PlayOneShot(RandomClip(hitWithPowerUpCrowdCheer));
                break;

            default:
                mSource.PlayOneShot(RandomClip(stunnedCrowdCheer));
                break;
        }
    }

    public virtual void OnGladiatorSmacked(Gladiator g)
    {
        // This uses the same split as stunned: Male uses smacked, and every other actor uses
        // smackedFemale.
        if (g.Actor == DDGame.Actor.Male)
        {
            mSource.PlayOneShot(RandomClip(smacked));
        }
        else
        {
            mSource.PlayOneShot(RandomClip(smackedFemale));
        }
    }

    public virtual void OnGladiatorLand(Gladiator g)
    {
        mSource.PlayOneShot(RandomClip(landFromJump));
    }

    public virtual void OnGladiatorThrow(Gladiator g)
    {
        // The throw sound follows the power-up on deck when thrown.
        switch (g.OnDeckPowerUp)
        {
            case PowerUp.Type.AccelShot:
                mSource.PlayOneShot(RandomClip(throwAccelShot));
                break;

            case PowerUp.Type.SuperShot:
                mSource.PlayOneShot(RandomClip(throwDeadlyShot));
                break;

            case PowerUp.Type.HomingDisc:
                mSource.PlayOneShot(RandomClip(throwHomingShot));
                break;

            default:
                mSource.PlayOneShot(RandomClip(throwDisc));
                break;
        }
    }
    
    public virtual void OnGladiatorFullyCharged(Gladiator g)
    {
        mSource.PlayOneShot(RandomClip(fullyCharged));
    }

    /// <summary>
    /// Footfalls play on the main clip, replacing whatever is playing, instead of PlayOneShot.
    /// </summary>
    public virtual void OnGladiatorChangeDirection(Gladiator g)
    {
        PlayClip(RandomClip(footfalls));
    }

    public virtual void OnPowerUpCapture(PowerUp p)
    {
        // Indexed by the power-up type's enum value, so the array order must match the enum.
        mSource.PlayOneShot(powerUpEffect[(int) p.type]);
    }

    public virtual void OnLowHealthSFX()
    {
        mSource.PlayOneShot(RandomClip(lowHealthCrowdCheer));
    }

    /// <summary>
    /// The derez and result handlers take no gladiator, so they play the same sets whichever
    /// fighter is involved.
    /// </summary>
    public virtual void OnGladiatorDerezSFX()
    {
        mSource.PlayOneShot(RandomClip(derez));
    }

    /// <summary>
    /// Won and lost are separate arrays, so each outcome needs its own clips.
    /// </summary>
    public virtual void OnPlayerWonSFX()
    {
        mSource.PlayOneShot(RandomClip(derezPlayerWon));
    }

    public virtual void OnPlayerLostSFX()
    {
        mSource.PlayOneShot(RandomClip(derezPlayerLost));
    }

    public virtual void OnWinMatchSFX()
    {
        mSource.PlayOneShot(RandomClip(winMatch));
    }

    public virtual void OnWinTournamentSFX()
    {
        mSource.PlayOneShot(RandomClip(winTournament));
    }

    public virtual AudioClip RandomClip(AudioClip[] clipArray)
    {
        // Random.Range with int arguments excludes the upper bound, so a three-clip array gives
        // index 0, 1 or 2; an empty array throws.
        return clipArray[UnityEngine.Random.Range(0, clipArray.Length)];
    }

    public virtual void PlayClip(System.Object clip)
    {
        // Setting the clip and calling Play restarts the main clip, so a new footfall cuts off the
        // last one.
        mSource.clip = (AudioClip) clip;
        mSource.Play();
    }
}
