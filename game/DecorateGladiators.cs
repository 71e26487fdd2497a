/*
 * Spawns gladiator rigs and their attachment props under configured root transforms and then
 * removes itself. Rigs are created one frame after Start and attachments a frame after that. Each
 * copy takes its root's position and rotation and is parented to that root. The decorator's own
 * GameObject is destroyed once both passes finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class GladiatorDecorations
{
    public Transform root;
    public GladiatorRig rigPrefab;
    public GameObject[] attachmentPrefabs;
}

[Serializable]
public class DecorateGladiators : MonoBehaviour
{
    public GladiatorDecorations[] decorations;

    public virtual IEnumerator Start()
    {
        // just give it a while to make sure all the structure around loaded
        yield return null;

        // instantiate all the rigs
        foreach (GladiatorDecorations gd in decorations)
        {
            GladiatorRig rig = (GladiatorRig) Instantiate(gd.rigPrefab, gd.root.position, gd.root.rotation);
            rig.transform.parent = gd.root;
        }

        // Gives the new rigs a frame to themselves before the attachments are added.
        yield return null;

        // instantiate all the attachments
        foreach (GladiatorDecorations gd in decorations)
        {
            foreach (GameObject prefab in gd.attachmentPrefabs)
            {
                GameObject inst = (GameObject) Instantiate(prefab, gd.root.position, gd.root.rotation);
                inst.transform.parent = gd.root;
            }
        }
        
        // Destroying this GameObject ends the coroutine, while the spawned copies stay parented to
        // their roots.
        Destroy(gameObject);
    }
}
