/*
 * Shows an unlock notice that survives scene loads and queues behind any notice already showing.
 * It pauses until the static curr slot is free, plays in, holds for duration seconds of real time,
 * then plays out and destroys itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
[RequireComponent(typeof(AnimationFX))]
public class UnlockUI : MonoBehaviour
{
	#region Private Variables
	
	/// <summary>
	/// Holds the notice now showing. Clearing it releases any notices that are waiting.
	/// </summary>
	static private UnlockUI curr;

	#endregion
	
	#region Public Variables

	public float duration = 5.0f;

	#endregion
	
	#region Unity Event Functions
	
	public IEnumerator Start()
	{
		float startTime=0;
		DontDestroyOnLoad(this);
		
		AnimationFX anim = GetComponent(typeof(AnimationFX)) as AnimationFX;
		
		if(curr)
		{
			anim.Pause();
			while(curr) yield return null;
			anim.Unpause();
		}
		curr = this;
		
		while(!anim.AtEnd) yield return null;
		
		startTime = Time.realtimeSinceStartup;
		
		yield return null;
		
		// Real time is used so the hold is unaffected by timeScale.
		while(Time.realtimeSinceStartup - startTime < duration)
			yield return null;
		
		anim.speed = -anim.speed;
		
		while(!anim.AtStart) yield return null;
		
		curr = null;
		
		Destroy(gameObject);
	}
	
	#endregion
	
	#region Private Functions

	#endregion
}
