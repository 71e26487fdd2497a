/*
 * Keeps its GameObject only when the current customization render mode matches restrictTo;
 * otherwise Awake destroys the object.
 */
using System;

using UnityEngine;

[Serializable]
public class RenderModeFX : MonoBehaviour
{
    public CustomizationMgr.RenderMode restrictTo = CustomizationMgr.RenderMode.Normal;

    public virtual void Awake()
    {
        if (CustomizationMgr.Inst.renderMode != restrictTo)
        {
            Destroy(gameObject);
        }
    }
}
