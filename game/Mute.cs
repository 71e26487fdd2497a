/*
 * Silences all game audio at Start by setting the global listener volume to zero.
 */
using System;

using UnityEngine;

[Serializable]
public class Mute : MonoBehaviour
{
    public virtual void Start()
    {
        AudioListener.volume = 0;
    }
}
