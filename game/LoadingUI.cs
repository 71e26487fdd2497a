using UnityEngine;
using System.Collections;

/// <summary>
/// Plain full-screen loading screen drawn over everything. JustFakeIt has no load to follow: it
/// fills its bar over the given seconds of real time, through any level loads, then goes.
/// </summary>
public class LoadingUI : MonoBehaviour
{
	private float mProgress;

	public void JustFakeIt(float seconds)
	{
		DontDestroyOnLoad(gameObject);
		StartCoroutine(DoFakeIt(seconds));
	}

	private IEnumerator DoFakeIt(float seconds)
	{
		float start = Time.realtimeSinceStartup;

		while (Time.realtimeSinceStartup - start < seconds)
		{
			mProgress = (Time.realtimeSinceStartup - start) / seconds;
			yield return null;
		}

		Destroy(gameObject);
	}

	private void OnGUI()
	{
		string text = LocalizationMgr.Inst && LocalizationMgr.Inst.HasEntry("Loading") ? LocalizationMgr.Inst["Loading"] : "Loading";

		GUI.depth = -1000;
		GUI.Box(new Rect(0, 0, Screen.width, Screen.height), text + " " + (int)(mProgress * 100) + "%");
	}
}
