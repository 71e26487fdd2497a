/*
 * Turns off physics collisions between the two assigned colliders when the object wakes.
 */
using System;

using UnityEngine;

[Serializable]
public class IgnoreCollisions : MonoBehaviour
{
    public Collider c1;
    public Collider c2;

    public virtual void Awake()
    {
        Physics.IgnoreCollision(c1, c2);
    }
}
