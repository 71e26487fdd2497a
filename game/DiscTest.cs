/*
 * Moves its object at a constant velocity in units per second, scaled by frame time.
 */
using System;

using UnityEngine;

[Serializable]
public class DiscTest : MonoBehaviour
{
    public Vector3 velocity;
    
    public virtual void Update()
    {
        transform.position = transform.position + velocity * Time.deltaTime;
    }
}
