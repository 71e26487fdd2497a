/*
 * Holds gladiator animation tuning values as inspector fields: an idle exit speed, jump and stun
 * transition times, a walk animation scale and lean settings. The class itself has no behaviour.
 */
using System;

using UnityEngine;

[Serializable]
public class kGladiatorFX : MonoBehaviour
{
    public float exitIdleSpeed = 3.0f;
    public float jumpTransitionTime = 0.15f;
    public float stunTransitionTime = 0.5f;

    public float walkAnimScale = 1.5f;

    public float leanAmount = 0.75f;
    public float leanBackTime = 0.5f;
    public float leanBackDegrees = 65.0f;
}
