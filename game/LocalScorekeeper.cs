/*
 * Applies damage and awards points for gladiator events, taking every amount from the local
 * spawner's server constants. Hits and stuns drain the victim's energy by an amount based on
 * discharge and give points to the opponent. Dodges, deflects and power-up captures give points to
 * the gladiator itself. A ShotBlock capture arms a countdown that Update runs down and then
 * clears.
 */
using System;

using UnityEngine;

[Serializable]
public class LocalScorekeeper : MonoBehaviour
{
    Gladiator gladiator;
    /// <summary>
    /// A negative value means no shot block is running; OnPowerUpCapture sets it to a positive
    /// duration.
    /// </summary>
    float shotBlockTimer = -1.0f;

    public virtual void Start()
    {
        gladiator = (Gladiator) transform.root.GetComponent(typeof(Gladiator));
    }

    public virtual void Update()
    {
        if (shotBlockTimer > 0)
        {
            shotBlockTimer -= Time.deltaTime;

            // Once the timer drops below zero, the outer check stops the countdown, so
            // ClearShotBlock runs once per countdown.
            if (shotBlockTimer < 0)
            {
                gladiator.ClearShotBlock();
            }
        }        
    }

    /// <summary>
    /// This is not a pure query: a call may award the opponent power-up points, and every call
    /// clears the opponent's in-use power-up. Mathf.Lerp clamps Discharge to the 0 to 1 range. With
    /// a minimum of 10, a maximum of 30 and a discharge of 0.5, the base damage is 20, and a
    /// SuperShot makes it 40.
    /// </summary>
    public virtual float ComputeDamageTakenBy(Gladiator g)
    {
        float damage = Mathf.Lerp(
            MatchMgr.Inst.Spawner.LocalSpawner.serverConstants.normalMinDischarge,
            MatchMgr.Inst.Spawner.LocalSpawner.serverConstants.normalMaxDischarge,
            g.Discharge);

        Gladiator opponent = MatchMgr.Inst.OpponentOf(g);

        PowerUp.Type active = opponent.InUsePowerUp;

        // An AccelShot swaps in its own range, a SuperShot doubles the normal damage, and each
        // gives the opponent bonus points.
        if (active == PowerUp.Type.AccelShot)
        {
            damage = Mathf.Lerp(
                MatchMgr.Inst.Spawner.LocalSpawner.serverConstants.accelMinDischarge,
                MatchMgr.Inst.Spawner.LocalSpawner.serverConstants.accelMaxDischarge,
                g.Discharge);

            opponent.ScorePoints(MatchMgr.Inst.Spawner.LocalSpawner.serverConstants.accelShotScoreGain);
        }
        else if (active == PowerUp.Type.SuperShot)
        {
            damage *= 2;

            opponent.ScorePoints(MatchMgr.Inst.Spawner.LocalSpawner.serverConstants.superShotScoreGain);
        }

        opponent.ClearPowerUpInUse();

        return damage;
    }

    public virtual void OnGladiatorStunned(Gladiator g)
    {
        // Damage is computed, and the opponent's power-up used up, before the stun points are
        // added.
        g.DrainEnergy(ComputeDamageTakenBy(g));
        MatchMgr.Inst.OpponentOf(g).ScorePoints(MatchMgr.Inst.Spawner.LocalSpawner.serverConstants.stunScoreGain);
    }

    public virtual void OnGladiatorSmacked(Gladiator g)
    {
        g.DrainEnergy(ComputeDamageTakenBy(g));
        MatchMgr.Inst.OpponentOf(g).ScorePoints(MatchMgr.Inst.Spawner.LocalSpawner.serverConstants.smackScoreGain);
    }

    public virtual void OnGladiatorDodge(Gladiator g)
    {
        // Loop kicking is checked first, so a gladiator doing both gets only the loop-kick points,
        // and one doing neither scores nothing.
        if (g.IsLoopKicking)
        {
            g.ScorePoints(MatchMgr.Inst.Spawner.LocalSpawner.serverConstants.dodgeLoopKickPoints);

        } else if (g.IsWallRunning) {

            g.ScorePoints(MatchMgr.Inst.Spawner.LocalSpawner.serverConstants.dodgeWallJumpPoints);

        }
    }

    public virtual void OnGladiatorDeflect(Gladiator g)
    {
        g.ScorePoints(MatchMgr.Inst.Spawner.LocalSpawner.serverConstants.discDeflectScoreGain);
    }

    /// <summary>
    /// Unknown power-up types score 0 points. AccelShot and SuperShot take their score from
    /// duration constants.
    /// </summary>
    public virtual void OnPowerUpCapture(PowerUp p)
    {
        int score = 0;

        switch (p.type)
        {
            case PowerUp.Type.GainScore:
                score = MatchMgr.Inst.Spawner.LocalSpawner.serverConstants.powerupGainScorePoints;
                break;

            case PowerUp.Type.GainHealth:
                score = MatchMgr.Inst.Spawner.LocalSpawner.serverConstants.powerupGainHealthScorePoints;
                // This energy is added whether or not this gladiator is the local one; only the
                // score below depends on that.
                gladiator.GainEnergy(.10f);
                break;

            case PowerUp.Type.AccelShot:
                score = MatchMgr.Inst.Spawner.LocalSpawner.serverConstants.powerUpAccelShotDuration;
                break;

            case PowerUp.Type.SuperShot:
                score = MatchMgr.Inst.Spawner.LocalSpawner.serverConstants.powerUpSuperShotDuration;
                break;

            case PowerUp.Type.HomingDisc:
                score = MatchMgr.Inst.Spawner.LocalSpawner.serverConstants.powerupHomingDiscPoints;
                break;

            case PowerUp.Type.ShotBlock:
                shotBlockTimer = MatchMgr.Inst.Spawner.LocalSpawner.serverConstants.shotBlockEventDuration;
                score = MatchMgr.Inst.Spawner.LocalSpawner.serverConstants.powerupShotBlockPoints;
                break;

            default:
                break;
        }

        // Only the local player's gladiator receives the points. A scorekeeper on the other
        // gladiator still applies the side effects but gives no capture score.
        if (gladiator == MatchMgr.Inst.Local.gladiator)
        {
            MatchMgr.Inst.Local.gladiator.ScorePoints(score);
        }
    }
}
