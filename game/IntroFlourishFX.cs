/*
 * Match intro. It detaches the main camera, waits 0.25 s, then eases the camera toward the local
 * play dolly for 1.2 s. It keeps easing while a countdown prefab plays until its end. Finally it
 * parents the camera to the dolly at zero offset and destroys itself.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class IntroFlourishFX : MonoBehaviour {
	public float introDuration = 3.0f;
	public float panEasing = 0.95f;
	public AnimationFX countdownPrefab;
	
	public bool doFlourish = true;
	
	public virtual IEnumerator Start () {
		
		// zoom from across the arena
		Transform cam = Camera.main.transform;
		cam.parent = null;		
		// In the editor with doFlourish off, the zoom and countdown are skipped and only the final
		// parenting runs.
		if (!Application.isEditor || doFlourish) {
		
		float t = 0;
		yield return new WaitForSeconds(0.25f);
		var playDolly = MatchMgr.Inst.Local.playDolly;
		
		// zoom
		var zoomTimer = 1.2f;
		while (zoomTimer > 0) {
			cam.position = Ease.Towards(cam.position, playDolly.position, panEasing);
			cam.rotation = Ease.Towards(cam.rotation, playDolly.rotation, panEasing);
			yield return null;
			zoomTimer -= Time.deltaTime;			
		}
		
		// countdown
		var countdown = Instantiate(countdownPrefab) as AnimationFX;
		while (!countdown.AtEnd) {
			cam.position = Ease.Towards(cam.position, playDolly.position, panEasing);
			cam.rotation = Ease.Towards(cam.rotation, playDolly.rotation, panEasing);
			yield return null;
		}
		Destroy(countdown.gameObject);
		
		}
		
		// assume child
		cam.parent = MatchMgr.Inst.Local.playDolly;
		cam.localPosition = Vector3.zero;
		cam.localRotation = Quaternion.identity;
		
		Destroy(gameObject);
	}
}
