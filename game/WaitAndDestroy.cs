/*
 * Destroys its GameObject once more than seconds have passed since Start. Time is measured in
 * scaled game time or, with useRealTime, in real time that ignores Time.timeScale.
 */
using System;

using UnityEngine;

[Serializable]
public class WaitAndDestroy : MonoBehaviour
{
    public bool useRealTime = false;
    public float seconds = 1.0f;

    float startTime;

    public virtual void Start()
    {
        startTime = !useRealTime ? Time.time : Time.realtimeSinceStartup;
    }

    public virtual void Update()
    {
        // Real time keeps counting while the time scale is zero, so with useRealTime the object
        // still disappears during a pause.
        if ((useRealTime && Time.realtimeSinceStartup > startTime + seconds) ||
            (!useRealTime && Time.time > startTime + seconds))
        {
            Destroy(gameObject);
        }
    }
}
