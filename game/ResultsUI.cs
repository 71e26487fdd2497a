/*
 * Runs the end-of-match results screen as one coroutine. It fills in score and accuracy, and in
 * multiplayer the win and loss totals including this match, then waits for Main Menu or Continue.
 * Continue reverses the animation while OnGUI draws a full-screen black overlay whose alpha
 * ComputeFadeToBlack raises over fadeToBlackSeconds. When the animation returns to time 0, it goes
 * to the next match, restarts, or returns to the lobby.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class ResultsUI : MonoBehaviour
{
	
	#region Private Variables
	
	private AnimationFX anim;
	
	/// <summary>
	/// Starts at -1, and OnGUI draws only while the value is above 0.
	/// </summary>
	private float fadeAlpha = -1.0f;
	public float fadeToBlackSeconds = 0.5f;

	private GUIStyle backgroundStyle;
	private Texture2D fadeTexture;
	
	#endregion
	
	#region Public Variables

	#endregion
	
	#region Unity Event Functions
	
	public IEnumerator Start()
	{
		backgroundStyle = new GUIStyle();
		// A 1x1 texture whose single pixel colour is rewritten at each fade step and stretched
		// across the screen.
		fadeTexture = new Texture2D(1,1);
		backgroundStyle.normal.background = fadeTexture;
		ComputeFadeToBlack(0.0f);
		
		anim = GetComponent(typeof(AnimationFX)) as AnimationFX;
		
		anim["Txt_ScoreNum"].ShowText(ScoreShow());
		anim["Txt_AccuracyNum"].ShowText(MatchMgr.Inst.Accuracy.ToString() + "%");
		
		// These are local copies. The totals shown include this match, but DDGame's own counters
		// are not changed here.
		int totalWins = DDGame.Inst.TotalWins;
		int totalLosses = DDGame.Inst.TotalLosses;
		
		// Fixes mysterious empty win/loss bug.
		anim["Txt_Losses"].enabled = false;
		anim["Txt_LossesNum"].enabled = false;
		anim["Txt_Wins"].enabled = false;
		anim["Txt_WinsNum"].enabled = false;
		
		// A winner hides the defeat text and counts a win; otherwise the win text is hidden and a
		// loss is counted.
		if(MatchMgr.Inst.IsWinner)
		{
			anim["Txt_YouGotDerezzed"].enabled = false;
			++totalWins;
		}
		else
		{
			anim["Txt_YouWin"].enabled = false;
			++totalLosses;
		}
		
		if(DDGame.Inst.IsMultiPlayer)
		{
			// This label is always overwritten below by Retry or Continue.
			anim["BtnTxt_Continue"].ShowLocalizedText("PlayAgain");
			anim["Txt_WinsNum"].ShowText("" + totalWins);
			anim["Txt_LossesNum"].ShowText("" + totalLosses);
		}
		
		if(!MatchMgr.Inst.IsWinner)
		{
			anim["BtnTxt_Continue"].ShowLocalizedText("Retry");
		}
		else
		{
			anim["BtnTxt_Continue"].ShowLocalizedText("Continue");
		}
		
		// Polls clicks once per frame. Main Menu leaves the coroutine at once, with no fade.
		while(true)
		{
			yield return null;

			if(anim.Clicked("Btn_MainMenu"))
			{
				DDGame.Inst.ReturnToMainMenu(DDGame.ReturnPoint.Mode);
				yield break;
			}
			else if(anim.Clicked("Btn_Continue"))
				break;
		}
		
		anim.speed = -anim.speed;
		
		float timer = 0.0f;
		while(timer < fadeToBlackSeconds)
		{
			yield return null;
			timer += Time.deltaTime;
			// Alpha is elapsed time over duration: 0.25 s into a 0.5 s fade gives 0.5. Clamp01
			// caps any overshoot on the last frame at 1.
			ComputeFadeToBlack(timer/fadeToBlackSeconds);
		}
		
		while(anim.time > 0) yield return null;
		// Removes only the AnimationFX component, not the game object.
		Destroy(anim);

		// In single player a winner waits on NextMatch and a loser restarts. In multiplayer the
		// screen returns to the lobby.
		if(DDGame.Inst.IsSinglePlayer)
			if(MatchMgr.Inst.IsWinner)
				yield return DDGame.Inst.NextMatch(); 
			else
				DDGame.Inst.RestartMatch(); 
		else
			DDGame.Inst.ReturnToMainMenu(DDGame.ReturnPoint.Lobby);
	}

	public string ScoreShow()
	{
		int currScore = 0;
		if(DDGame.Inst.IsMultiPlayer)
			currScore = MatchMgr.Inst.Local.gladiator.Score;
		else
			currScore = DDGame.Inst.TotalScore;
			
		// Pads the score to seven digits: 42 gives 0000042, 1000000 or more prints unchanged, and
		// zero or a negative score gives 0000000.
		return currScore > 0 ?
			   currScore >= 10 ?
			   currScore >= 100 ?
			   currScore >= 1000 ?
			   currScore >= 10000 ?
			   currScore >= 100000 ?
			   currScore >= 1000000 ?	"" +currScore :	"0" +currScore :
										"00" +currScore : 
										"000" +currScore : 
										"0000" +currScore : 
										"00000" +currScore : 
										"000000" +currScore : 
										"0000000";
	}
	
	public void OnGUI(){
		if(fadeAlpha > 0){
			GUI.depth = 1000;
			// The rect extends 10 pixels past every screen edge so the overlay leaves no gaps.
			GUI.Label(new Rect(-10, -10, Screen.width + 20, Screen.height + 20),
			          fadeTexture, backgroundStyle);
		}
	}
	
	#endregion
	
	#region Private Functions
	
	private void ComputeFadeToBlack(float u){
		fadeAlpha = Mathf.Clamp01(u);
		fadeTexture.SetPixel(0, 0, new Color(0, 0, 0, fadeAlpha));
		fadeTexture.Apply();
	}
	
	#endregion
}
