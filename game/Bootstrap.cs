/*
 * Picks the first scene one frame after startup. A built player always loads the common asset
 * bundle and opens the main menu. In the editor, inspector flags can instead start a single-player
 * arena match or a quick multiplayer scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class Bootstrap : MonoBehaviour
{
    public bool startInArena = false;
    public bool quickMultiplayer = false;

    public LoadingUI loadingPrefab;

    public DDGame.Actor opponent = DDGame.Actor.Male;
    public DDGame.Transition transition = DDGame.Transition.None;

    public virtual IEnumerator Start()
    {
        yield return null;

        // Outside the editor the flags are ignored. Inside it, startInArena takes precedence over
        // quickMultiplayer, and with neither set the main menu loads.
        if (!Application.isEditor)
        {
            ResourceMgr.Inst.Load("common.assetBundle");
            Application.LoadLevel("DiscMainMenu");
        }
        else if (startInArena)
        {
            LoadingUI loadingUi = (LoadingUI) Instantiate(loadingPrefab);
            loadingUi.JustFakeIt(0.1f);

            DDGame.Inst.LoadSinglePlayerMatch(opponent, transition);
            DDGame.Inst.ReadyToPlay();

        } else if (quickMultiplayer) {

            Application.LoadLevel("GuestQuickPlay");

        }
        else
        {
            Application.LoadLevel("DiscMainMenu");
        }
    }
}
