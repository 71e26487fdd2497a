/*
 * Plays the first named animation clip, waits durationOfFirst seconds of scaled time, then
 * cross-fades to the second clip over 0.3 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class example : MonoBehaviour
{
    public float durationOfFirst;
    public string firstName;
    public string secondName;

    public virtual IEnumerator Start()
    {
        animation.Play(firstName);
        yield return new WaitForSeconds(durationOfFirst);
        animation.CrossFade(secondName, .3f);
    }
}
