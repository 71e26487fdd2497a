/*
 * Runs the public matchmaking lobby screen as a coroutine. It hides the contender and loading-bar
 * layers, moves CyteraMgr into the public lobby, and loops the preloader highlight until a match
 * is found. Once HasMatch is true it resumes the main animation, swaps the preloader for the
 * loading bar and shows the opponent's name, waiting for the name if it has not arrived.
 * DoPreloaderBkgrnd runs alongside it and sets the background layer to 1.6 once the main timeline
 * gets there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class PublicLobbyUI : MonoBehaviour
{

	#region Private Variables

	private AnimationFX anim;

	#endregion
	
	#region Public Variables

	public float rate = 0.5f;
	public float transitionRatio = 0.1f;
	/// <summary>
	/// These are the start and end of the highlight loop in animation time. The max must exceed the
	/// min for the loop to have any length.
	/// </summary>
	public float loadingBarMinTime = 1.6f;
	public float loadingBarMaxTime = 2.5f;

	#endregion
	
	#region Unity Event Functions
	
	public IEnumerator Start()
	{
		anim = GetComponent(typeof(AnimationFX)) as AnimationFX;
		anim["ContenderPreloaderHighlight"].forceRefresh = true;
		anim["ContenderPreloaderHighlight"].enabled = false;
		anim["LoadingBarBkgrnd"].enabled = false;
		anim["LoadingBar"].enabled = false;
		anim["LoadingBarArrow"].enabled = false;
		anim["Txt_Contender"].enabled = false;
				
		// Started by name so it runs in parallel with this coroutine. It reads anim, so it must
		// start after anim is assigned above.
		StartCoroutine("DoPreloaderBkgrnd");
		
		// Unless InPublicLobby is already reached, wait for InMainLobby, trigger it, then wait
		// for InPublicLobby before showing the local name.
		if(CyteraMgr.Inst.CurrentStateId != CyteraMgr.State.InPublicLobby)
		{
			while(CyteraMgr.Inst.CurrentStateId != CyteraMgr.State.InMainLobby)
			{
				yield return null;
			}
			
			// PlayNow is called once, and only after the main lobby state is reached.
			CyteraMgr.Inst.PlayNow();
			
			while(CyteraMgr.Inst.CurrentStateId != CyteraMgr.State.InPublicLobby)
			{
				yield return null;
			}
		}

		anim["Txt_Username"].ShowText(CyteraMgr.Inst.LocalName);

		while(!CyteraMgr.Inst.HasMatch)
		{
			yield return null;

			// Each frame until a match exists, the main timeline is held at 1.6 once it passes
			// that point, and the highlight is switched on.
			if(anim.time > 1.6f)
			{
				anim.time = 1.6f;
				anim.speed = 0.0f;
				anim["ContenderPreloaderHighlight"].enabled = true;
			}

			float cycleLength = loadingBarMaxTime - loadingBarMinTime;

			// Cycles the highlight between the min and max times; with 1.6 and 2.5 the cycle is
			// 0.9 long, so its time runs 1.6 to 2.5 and wraps.
			anim["ContenderPreloaderHighlight"].time = loadingBarMinTime + (Time.realtimeSinceStartup % cycleLength);
		}

		// Restores forward play of the main timeline, which was stopped at 1.6 while waiting.
		anim.speed = 1.0f;

		anim["Btn_BackArrow"].enabled = false;
		anim["BtnTxt_BackArrow"].enabled = false;
		anim["Txt_Contender"].enabled = true;
		// Starts the contender text layer at 2.8 rather than at its beginning.
		anim["Txt_Contender"].time = 2.8f;
		anim["Txt_Contender"].ShowText(CyteraMgr.Inst.RemoteName);
		anim["ContenderPreloaderBkgrnd"].enabled = false;
		anim["ContenderPreloaderHighlight"].enabled = false;
		anim["LoadingBarBkgrnd"].enabled = true;
		anim["LoadingBar"].enabled = true;
		anim["LoadingBarArrow"].enabled = true;

		// RemoteName can still be empty when the match is found, so the text is shown again once
		// it has characters.
		if(CyteraMgr.Inst.RemoteName == String.Empty)
		{
			while(CyteraMgr.Inst.RemoteName.Length == 0)
				yield return null;
			 
			anim["Txt_Contender"].ShowText(CyteraMgr.Inst.RemoteName);
		}
	}
	
	/// <summary>
	/// Polls the main timeline each frame. Once it reaches 1.6, sets the preloader background layer
	/// to the same time and ends.
	/// </summary>
	public IEnumerator DoPreloaderBkgrnd()
	{
		while(anim.time < 1.6f)
		{
			yield return null;
		}

		anim["ContenderPreloaderBkgrnd"].time = 1.6f;
	}

	#endregion

	#region Private Functions


	#endregion
}
