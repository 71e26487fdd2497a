// Description: Flourish animation, color, scale and timing.
// Tweakable: Flourish animation, color, scale and timing.
// Requires: n/a
// Conflicts: n/a

using UnityEngine;
using System.Collections;

[System.Serializable]
public class FullyChargedFX : MonoBehaviour {
    public float scale = 2;
    public Color color = Color.white;
    /// <summary>
    /// Each phase, growing and then shrinking, lasts dt scaled seconds, so the flourish takes 2 ×
    /// dt in total.
    /// </summary>
    public float dt = 0.5f;

    Renderer flourish;
    Transform flourishRoot;
    /// <summary>
    /// Only the x scale is read, and the result is applied uniformly to all axes.
    /// </summary>
    float baseScale;
    Color baseColor;

    public void Start() {
        flourish = renderer;
        flourishRoot = transform;
        baseScale = flourishRoot.localScale.x;
        
        // Copying the material keeps colour changes on this renderer instead of the shared asset.
        flourish.sharedMaterial = new Material(flourish.sharedMaterial);
        baseColor = flourish.sharedMaterial.color;
        baseColor.a = 1;
    }
    
    public void OnDisable() {
        // The renderer is checked because OnDisable can run after it has been destroyed.
        if (flourish) flourish.sharedMaterial.color = baseColor;
    }
    
    public void OnGladiatorFullyCharged(Gladiator g) {
        
        // Stopping first restarts the flourish if a new charge arrives mid-animation.
        StopAllCoroutines();
        StartCoroutine(Flourish());
    }

    public void OnGladiatorThrow(Gladiator g) {
        flourish.sharedMaterial.color = baseColor;
    }
    
    public System.Collections.IEnumerator Flourish( ) {
        float t;
        float x;
        t = 0;
        while (t < dt) {
            // With baseScale 1 and scale 2, x = 0.5 gives a scale of 1.5, while the colour moves
            // only halfway toward color across this phase.
            x = t / dt;
            flourishRoot.localScale = Vector3.one *
                Mathf.Lerp(baseScale, scale * baseScale, x);

            flourish.sharedMaterial.color = Color.Lerp(baseColor,color, 0.5f * x);
            yield return null;
            // Time is added after the yield, so the first frame uses x = 0.
            t += Time.deltaTime;
        }
        t = 0;
        while (t < dt) {
            x = 1 - t / dt;
            flourishRoot.localScale = Vector3.one *
                Mathf.Lerp(baseScale, scale * baseScale, x);

            // The colour keeps moving from 0.5 to 1 while the scale shrinks, so it ends near color
            // until a throw or disable restores it.
            flourish.sharedMaterial.color = Color.Lerp(baseColor,color, 0.5f + 0.5f * (1 - x));
            yield return null;
            t += Time.deltaTime;
        }
    }
}
