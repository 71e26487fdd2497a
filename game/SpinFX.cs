/*
 * Spins its transform about an axis at speed degrees per second. It can start from a random angle,
 * and it skips rotation while the first renderer found on it or its children is off-screen.
 */
using System;

using UnityEngine;

[Serializable]
public class SpinFX : MonoBehaviour
{
    public bool randomSeed = true;
    public float speed;
    public Vector3 axis = Vector3.up;
    
    Transform mRoot;
    Renderer mRenderer;

    public virtual void Awake()
    {
        mRoot = transform;

        if (randomSeed)
        {
            // Integer Random.Range excludes 360, so the starting angle is a whole number from 0 to
            // 359.
            mRoot.Rotate(axis * UnityEngine.Random.Range(0, 360));
        }
        
        mRenderer = (Renderer) GetComponentInChildren(typeof(Renderer));
    }

    public virtual void Update()
    {
        // If no renderer was found, it spins every frame.
        if (mRenderer == null || mRenderer.isVisible)
        {
            mRoot.Rotate(axis * Time.deltaTime * speed);
        }
    }
}
