/*
 * Drives the in-match pause menu. Enabling it freezes game time in single player, and disabling it
 * restores normal speed. Each frame it reads clicks from its own AnimationFX and from the HUD's
 * pause button. Resume, Escape and the HUD button reverse the menu animation, while restart and
 * main menu first open a ConfirmUI prompt whose callbacks below do the work.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
[RequireComponent(typeof(AnimationFX))]
public class PauseUI : MonoBehaviour
{

	#region Private Variables

	private AnimationFX anim;

	private HudUI hudUI;

	#endregion
	
	#region Public Variables

	public AnimationFX hudAnim;

	#endregion
	
	#region Unity Event Functions
	
	public void OnEnable()
	{
		// A timeScale of 0 stops scaled time for the whole game, but multiplayer keeps running.
		if(DDGame.Inst.IsSinglePlayer)
			Time.timeScale = 0.0f;
	}
	
	public void OnDisable()
	{
		if(DDGame.Inst.IsSinglePlayer)
			Time.timeScale = 1.0f;
	}

	public void Start()
	{
		anim = GetComponent(typeof(AnimationFX)) as AnimationFX;
		hudUI = FindObjectOfType(typeof(HudUI)) as HudUI;
		hudAnim = hudUI.GetComponent(typeof(AnimationFX)) as AnimationFX;

		if(DDGame.Inst && DDGame.Inst.IsMultiPlayer)
		{
			// In multiplayer the restart and main-menu buttons and their labels are disabled.
			anim["Btn_Restart"].enabled = false;
			anim["BtnTxt_Restart"].enabled = false;
			anim["Btn_MainMenu"].enabled = false;
			anim["BtnTxt_MainMenu"].enabled = false;
		}
		
		CyteraMgr.Inst.Track(CyteraMgr.Inst.GAME_MENU);
	}
	
	public void Update() 
	{
		// Menu buttons are read only while no confirmation dialog is open and the menu animation
		// is at its end.
		if(!ConfirmUI.IsOpen)
		{
			if(anim.AtEnd)
			{
				if(anim.HasClick)
				{
					if(anim.Clicked("Btn_Resume"))
					{
						// Negating speed plays the menu animation backwards. The sign flips on
						// each press, so a second press runs it forward again.
						anim.speed = -anim.speed; 
						CyteraMgr.Inst.Track(CyteraMgr.Inst.GAME_MENU_RESUME);
					}
					else if(anim.Clicked("Btn_Restart"))
						ConfirmUI.Show("RestartMatch", OnConfirmRestartMatch);
					else if(anim.Clicked("Btn_MainMenu"))
						ConfirmUI.Show("ReturnToMainMenu", OnConfirmMainMenu);
				}
			}
		}
		// This check runs even while a ConfirmUI dialog is open or the animation is still playing.
		if(Input.GetKeyDown(KeyCode.Escape) || hudAnim.Clicked("Btn_Pause"))
		{
			anim.speed = -anim.speed;
			CyteraMgr.Inst.Track(CyteraMgr.Inst.GAME_MENU_RESUME);
		}
	}
	
	#endregion

	#region Public Functions

	public void OnConfirmMainMenu(bool confirmed)
	{
		// A false answer from ConfirmUI does nothing.
		if(confirmed)
		{
			CyteraMgr.Inst.Track(CyteraMgr.Inst.PUBLIC_GAME_EXIT_TO_MAIN_MENU);
			DDGame.Inst.ReturnToMainMenu(DDGame.ReturnPoint.Mode);
		}
	}

	public void OnConfirmRestartMatch(bool confirmed)
	{
		if(confirmed)
		{
			CyteraMgr.Inst.Track(CyteraMgr.Inst.PUBLIC_GAME_PLAY_AGAIN);
			DDGame.Inst.RestartMatch(); 
		}
	}

	#endregion
}
