/*
 * One frame after loading, reloads a single-player match against the current forward actor when
 * the game is in single-player mode; in other modes it does nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class Trampoline : MonoBehaviour
{
    public virtual IEnumerator Start()
    {
        yield return null;

        if (DDGame.Inst.mode == DDGame.Mode.SinglePlayer)
        {
            DDGame.Inst.LoadSinglePlayerMatch(DDGame.Inst.forwardActor, DDGame.Transition.None);
        }
    }
}
