// Description: Derez animation, camera translation and audio.
// Tweakable: Derez animation, slowdown, pitch shifting, camera trasnlation, sfx clip.
// Conflicts: Uses Gladiator, jarring results if it happens to not be attached to the Gladiator's root.

using UnityEngine;
using System.Collections;

[System.Serializable]
public class DerezFX : MonoBehaviour {
    public AnimationClip animationToPlay;
    public Transform emitterPrefab;
    public LensFlare lensFlarePrefab;
    public Transform[] emitterLeaves;
    public Transform dolly;
    /// <summary>
    /// Update treats any timeScale below initialSlowDown + 0.01 as the slowdown phase. With 0.05,
    /// anything under 0.06 counts, so easing timeScale down from 0.05 keeps that branch active
    /// until Start sets timeScale back to 1.
    /// </summary>
    public float initialSlowDown = 0.05f;
    /// <summary>
    /// This is measured in real seconds from Start, because game time barely advances while
    /// timeScale is reduced. The fade flash peaks at this same moment.
    /// </summary>
    public float slowDownDuration = 3.6f;
    public float slowDownEasing = 0.55f;
    /// <summary>
    /// The overlay rises over flashTime real seconds before slowDownDuration and falls over
    /// flashTime after it. With 3.6 and 0.3 it rises from 3.3 to 3.6 and falls from 3.6 to 3.9.
    /// </summary>
    public float flashTime = 0.3f;
    public float flareOffset = 0.25f;
    public float slowdownRotation = 1000;
    public float normalRotation = 40;
    public float finalDurationBeforeUi = 0.5f;
    

    Transform root;
    Gladiator gladiator;

    
    /// <summary>
    /// Together with realDeltaTime, this gives an unscaled frame delta, since Time.deltaTime
    /// shrinks with timeScale.
    /// </summary>
    float prevRealtime;
    float startTime;

    float realDeltaTime;
    
    Transform cam;
    /// <summary>
    /// OnGUI draws the overlay only while this is above zero, so -1 and 0 both mean no overlay.
    /// </summary>
    float fadeAlpha = -1;
    GUIStyle backgroundStyle;
    Texture2D fadeTexture;
    LensFlare flare;
    /// <summary>
    /// This holds the prefab's brightness, captured before it is zeroed, and is the target that the
    /// flare eases toward during the slowdown.
    /// </summary>
    float maxBrightness;

    /// <summary>
    /// This collects every particle emitter that AddEmitterTo spawns, so all of them can be stopped
    /// once the slowdown ends.
    /// </summary>
    UnityScript.Lang.Array emitters;
    Vector3 emitterVector;

    public System.Collections.IEnumerator Start() {
        root = transform;
        // The Gladiator is looked up on the topmost ancestor, not on this object.
        gladiator = (Gladiator)root.root.GetComponent(typeof(Gladiator));
        gladiator.BroadcastMessage("OnGladiatorDerezSFX", SendMessageOptions.DontRequireReceiver);
        gladiator.enabled = false;
        gladiator.rigidbody.isKinematic = true;
    //  Kind of hacky, but take control of the camera
        startTime = Time.realtimeSinceStartup;
        // The real-time clock starts here. Using the same value for prevRealtime makes the first
        // Update delta cover only one frame.
        prevRealtime = startTime;
        realDeltaTime = 0;
        cam = Camera.main.transform;
        // The camera is unparented so that Update can ease it toward dolly independently of the
        // gladiator hierarchy.
        cam.parent = null;
    
    // Kill rendering fluff on the Gladiator
        Destroy(gladiator.Rig.GetComponent(typeof(GladiatorFX)));
        // Destroy takes effect only at the end of the frame, so the disc is unparented first to
        // leave the gladiator hierarchy immediately.
        gladiator.OwnedDisc.transform.parent = null;
        Destroy(gladiator.OwnedDisc.gameObject);
    // Play the clip
        var rigAnimation = gladiator.Rig.animation;
        // The state is reset to its start, full weight and normal speed, so the clip always plays
        // from the beginning.
        var animationState = rigAnimation[animationToPlay.name] ;
        animationState.time = 0;
        animationState.weight = 1;
        animationState.speed = 1;
        rigAnimation.Play(animationToPlay.name);
    // Fade
        backgroundStyle = new GUIStyle();
        fadeTexture = new Texture2D(1, 1);
        backgroundStyle.normal.background = fadeTexture;
        // Alpha 0 keeps OnGUI from drawing anything until DoFade raises it.
        ComputeFadeTexture(0);
        StartCoroutine("DoFade");
    // Spawn the flare and make it blow away
        flare = (LensFlare)Instantiate(lensFlarePrefab, gladiator.Rig.discPortJoint.position, gladiator.Rig.discPortJoint.rotation);
        var ft = flare.transform;
        ft.parent = gladiator.Rig.discPortJoint;
        var flarePosition = ft.localPosition;
        // The flare is pulled back along the joint's local z. For example, a local z of 0.5 with
        // an offset of 0.25 becomes 0.25.
        flarePosition.z = ft.localPosition.z - flareOffset;
        ft.localPosition = flarePosition;
        maxBrightness = flare.brightness;
        flare.brightness = 0;
    // Disable all the rendering illusions, spawn in some emitters instead
        var renderers = gladiator.GetComponentsInChildren(typeof(SkinnedMeshRenderer));
        emitters = new UnityScript.Lang.Array();
    // Set the ember hide vector.
        emitterVector = -emitterPrefab.particleEmitter.worldVelocity.magnitude * gladiator.Root.forward;
    // Populate the emitters list by walking the bone tree.
        AddEmitterTo(gladiator.Rig.hipJoint);

        // Waiting on realtimeSinceStartup keeps the slowdown length independent of the reduced
        // timeScale.
        Time.timeScale = initialSlowDown; 
        while (Time.realtimeSinceStartup - startTime < slowDownDuration) yield return null;
        
        // The meshes vanish at the same real-time mark where DoFade reaches full white.
        foreach (var sk in renderers) {
            Destroy(sk.gameObject);
        }
        foreach (ParticleEmitter emitter in emitters) {
            emitter.emit = false;
        }
        // Restoring timeScale switches Update to its second branch, which fades the flare out and
        // slows the spin.
        Time.timeScale = 1;
        if (MatchMgr.Inst) {
            // timeScale is 1 again, so this wait runs in normal game seconds.
            yield return new WaitForSeconds(finalDurationBeforeUi);
            MatchMgr.Inst.ReadyForResultsUI();
        }
    }
    
    public void OnGUI() {
        if (fadeAlpha > 0) {
            // In Unity, lower GUI.depth values draw on top, so 1000 places the overlay behind GUI
            // using lower depths.
            GUI.depth = 1000;
            // The rectangle extends 10 pixels past every screen edge.
            GUI.Label(new Rect(-10, -10, Screen.width+20, Screen.height+20), fadeTexture, backgroundStyle);
        }
    }

    public void Update() {
        realDeltaTime = Time.realtimeSinceStartup - prevRealtime;
        if (Time.timeScale < initialSlowDown + 0.01f) {
            Time.timeScale = Ease.Towards(Time.timeScale, 0, slowDownEasing, realDeltaTime);
            flare.brightness = Ease.Towards(flare.brightness,maxBrightness,slowDownEasing,realDeltaTime);
            // Time.deltaTime is scaled here. At timeScale 0.05 and a 1/60 s real frame, 1000 ×
            // 0.00083 gives about 0.83 degrees per frame.
            root.Rotate(new Vector3(0,slowdownRotation * Time.deltaTime));
        } else {
            flare.brightness = Ease.Towards(flare.brightness,0,0.9995f);
            root.Rotate(new Vector3(0,normalRotation * Time.deltaTime));
        }
        
        // The camera uses real delta so it keeps moving toward dolly even while time is slowed.
        Ease.Towards(ref cam,dolly,0.95f,realDeltaTime);
        // This is stored after use so that the next frame's delta spans exactly one frame.
        prevRealtime = Time.realtimeSinceStartup;
    }
    
    public IEnumerator DoFade( ) {
        // dtnorm turns elapsed seconds into a fraction of flashTime.
        var dtnorm = 1 / flashTime;
        while (Time.realtimeSinceStartup - startTime < (slowDownDuration - flashTime)) yield return null;
        while (Time.realtimeSinceStartup - startTime < slowDownDuration) {
            // This is the rising phase. At 3.45 s, with a duration of 3.6 and a flash of 0.3, it
            // gives (3.45 − 3.6 + 0.3) / 0.3 = 0.5.
            ComputeFadeTexture((Time.realtimeSinceStartup - startTime - slowDownDuration + flashTime) * dtnorm);
            yield return null;
        }
        while (Time.realtimeSinceStartup - startTime < slowDownDuration + flashTime) {
            // This is the falling phase. At 3.75 s it gives 1 − 0.15 / 0.3 = 0.5.
            ComputeFadeTexture(1 - (Time.realtimeSinceStartup - startTime - slowDownDuration) * dtnorm);
            yield return null;
        }
        ComputeFadeTexture(0);
        fadeAlpha = -1;
    }
    
    public void AddEmitterTo(Transform t) {
        // Each spark takes the gladiator root's rotation, not the bone's.
        var spark = (Transform)Instantiate(emitterPrefab, t.position, gladiator.Root.rotation);
        // Recursion stops at bones listed in emitterLeaves or at childless bones, and those bones
        // still receive an emitter.
        if (!(System.Array.IndexOf(emitterLeaves,t)>=0 || t.childCount==0)) {
            foreach (Transform c in t) AddEmitterTo(c);
        }
        // Parenting happens after the recursion, so the loop over t's children never includes this
        // new spark.
        spark.parent = t;
        var emitter = spark.particleEmitter;
        emitter.worldVelocity = emitterVector;
        emitters.Push(emitter);
    }
    private void ComputeFadeTexture(float u) {
        fadeAlpha = Mathf.Clamp01(u);
        fadeTexture.SetPixel(0,0,new Color(1,1,1,fadeAlpha));
        // Apply is needed to upload the pixel change; SetPixel alone does not reach the texture
        // used for drawing.
        fadeTexture.Apply();
    }
}
