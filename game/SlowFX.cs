/*
 * Sets the global time scale to speed every frame, which slows or speeds all scaled time.
 */
using System;

using UnityEngine;

[Serializable]
public class SlowFX : MonoBehaviour
{
    public float speed = 1.0f;

    public virtual void Update()
    {
        Time.timeScale = speed;
    }
}
