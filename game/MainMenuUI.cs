/*
 * Runs the main menu as a coroutine state machine. Start waits for localization and the intro,
 * then shows the screen named by the stored MainMenuState attribute. It loops while a screen
 * exists, reading each screen's click and swapping screens through ChangeGui. The current screen's
 * GameObject name is the state id that both the loop and State read. ChangeGui destroys the old
 * screen first, maps multiplayer-only ids to title in single-player, and moves the camera dolly
 * through MainMenuFX. StartSinglePlayer ends the loop and begins a practice match.
 */
using System;

using System.Collections;
using UnityEngine;


[Serializable]
[RequireComponent(typeof(AnimationFX))]
public class MainMenuUI
	: MonoBehaviour
{
	// script vars
	public AnimationFX titleGuiPrefab;
	public AnimationFX genderColorGuiPrefab;
	public AnimationFX modeGuiPrefab;
	public AnimationFX enterCodeGuiPrefab;
	public LoadingUI loadingGuiPrefab;
	public AnimationFX bufferingGuiPrefab;
	public AnimationFX instructionsGUIPrefab;
	public AnimationFX modeSelectPrefab;
	public AnimationFX qualitySettingsPrefab;
	public AnimationFX otherUserPrefab;
    public AnimationFX bufferingInst;
	public AnimationFX controlsGuiPrefab;
	public float modeSelectRolloverInfoTime = 1.13f;
	public float lobbyTimeoutSeconds = 20f;
	public float secondsTillSinglePlayerPopup = 10f;

	// state
	AnimationFX gui;
	OpponentUI opponentUI;
	AnimationFX modalDialog;
	MainMenuFX menuFX;
	AnimationFX buffering;
	LoadingUI loading;
	float timeout = 0;
	bool showSinglePlayer = false;

	/// <summary>
	/// Needs a screen to be shown, because gui is read without a null check.
	/// </summary>
	public virtual string State(){
		return gui.gameObject.name;
	}
	
	void SetFullscreenLabel()
	{
		// The label names the action the button will take: Windowed while fullscreen, FullScreen
		// otherwise. The value is passed as a localization key.
		gui["BtnTxt_Fullscreen"].ShowLocalizedText(!Screen.fullScreen ? "FullScreen" : "Windowed");
	}
	
	public static string ValidateMode(string id)
	{
		// In single-player, otherUser and mode map to title and every other id passes through; for
		// example, mode becomes title when MultiPlayer is false.
		return (!CyteraMgr.Inst.MultiPlayer && (id == "otherUser" || id == "mode")) ? "title" : id;
	}
	
	void ChangeGui(string id){
		// The old screen is destroyed before the id is checked. An unknown id therefore leaves gui
		// null, which ends the loop in Start.
		DestroyGui();
		id = ValidateMode(id);
		if (id == "title" ) {
			gui = (AnimationFX)Instantiate(titleGuiPrefab);
		} else if(id =="genderColor"){
			gui = (AnimationFX)Instantiate(genderColorGuiPrefab);
		} else if(id =="controls"){
			gui = (AnimationFX)Instantiate(controlsGuiPrefab);
		} else if(id =="instructions"){
			gui = (AnimationFX)Instantiate(instructionsGUIPrefab);
		} else if(id =="mode"){
			gui = (AnimationFX)Instantiate(modeSelectPrefab);
		} else  if (id == "otherUser"){
			gui = (AnimationFX)Instantiate(otherUserPrefab);
		} else {
			print("unknown gui id: " + id);
			return;
		}
		
		// This name is the state key that Start's loop and State read back.
		gui.name = id;
		menuFX.SetDollyForState(id);

	
	
	}
		
	
	
	 void DestroyGui(){
		// Clearing the field lets while(gui) in Start see no screen right away.
		if(gui != null){
			Destroy(gui.gameObject);
			gui = null;
		}
	}
	

	
	
	public virtual IEnumerator Start()
	{
		menuFX = (MainMenuFX)GameObject.FindObjectOfType(typeof(MainMenuFX));
		yield return null;

		// The instance is checked first, so a missing LocalizationMgr skips the wait.
		if(LocalizationMgr.Inst && LocalizationMgr.Inst.isPending){
			while(LocalizationMgr.Inst.isPending){
				yield return null;
			}
		}
		
		
		if (!DDGame.Inst.Attribs.ContainsKey("MainMenuState")){
			DDGame.Inst.Attribs["MainMenuState"] = "title";
		}
		
		while(menuFX.isPlayingIntro) yield return null;
		
		ChangeGui(DDGame.Inst.Attribs["MainMenuState"]);
		// The loop ends only when gui is null, after DestroyGui with no replacement or after an
		// unknown id.
		while(gui) {
			yield return null;
			var guiName = gui.name;
			if (guiName == "title"){
				SetFullscreenLabel();
				// The label is refreshed every frame while waiting, so it follows fullscreen
				// changes made by other means.
				while(!gui.HasClick){
					yield return null;
					SetFullscreenLabel();
				}
				
				string id = gui.Click.id;
				if (id == "Btn_Play"){
					
					ChangeGui("genderColor");
				} else if (id == "Btn_Fullscreen"){
					if (Screen.fullScreen)
					{
						Screen.fullScreen = false;
					}
					else
					{
						// Leaving fullscreen keeps the current resolution, while entering it sets
						// 1024x768.
						Screen.SetResolution(1024, 768, true);
					}
				}else if (id == "Btn_EnterCode")
				{
					// The menu waits until this dialog's object no longer exists before reading
					// clicks again.
					AnimationFX modalDialog = (AnimationFX)Instantiate(enterCodeGuiPrefab);
					while(modalDialog) yield return null;
					modalDialog = null;
				}
                else if (id == "Btn_Quality")
                {
                    AnimationFX qualityDialog = (AnimationFX)Instantiate(qualitySettingsPrefab);
                    while (qualityDialog) yield return null;
                    qualityDialog = null;

                }
            }
			else if (guiName == "genderColor"){
                    while (BufferingUI.IsOpen || !gui.HasClick) yield return null;
				string id = gui.Click.id;
				if (id == "Btn_BackArrow"){
					
						ChangeGui("title");
					
				} else if(id == "Btn_Go"){
					DDGame.Inst.Save();
					ChangeGui("controls");
				} 
			} else if ( guiName == "controls")
			{
				while(!gui.HasClick) yield return null;
				string id = gui.Click.id;
				if (id == "Btn_BackArrow"){
					ChangeGui("genderColor");
				}else if(id == "Btn_MouseBG")
				{
					// Mouse selects Simple controls and keyboard selects Expert; both log the same
					// how-to-play event.
					CustomizationMgr.Inst.SetControls(CustomizationMgr.ControlMode.Simple);
					CyteraMgr.Inst.Track(CyteraMgr.Inst.MAIN_MENU_HOW_TO_PLAY);
					ChangeGui("instructions");
				}else if(id == "Btn_KeyboardBG"){
					CustomizationMgr.Inst.SetControls(CustomizationMgr.ControlMode.Expert);
					CyteraMgr.Inst.Track(CyteraMgr.Inst.MAIN_MENU_HOW_TO_PLAY);
					ChangeGui("instructions");
				}
			}else if(guiName == "opponent")
			{
				while(!gui.HasClick) yield return null;
				string id = gui.Click.id;
				if (id == "Btn_BackArrow")
				{
					ChangeGui("mode");
				} else if (id == "Btn_Go"){
					
				}
			} else if (guiName == "instructions"){
				while(!gui.HasClick) yield return null;
				string id = gui.Click.id;
				if (id == "Btn_BackArrow"){
					
					ChangeGui("controls");
					
				} else if(id == "Btn_Go"){
					// Multiplayer continues to mode selection, and single-player starts practice
					// directly.
					if(CyteraMgr.Inst.MultiPlayer){
                        ChangeGui("mode");
					}else
                        StartSinglePlayer();
							
			}
			} else if( guiName== "mode"){
                while (!gui.HasClick) yield return null;
				string clickId = gui.Click.id;
				if (clickId == "Btn_BackArrow")
				{ 
					ChangeGui("instructions");
				} 
				else if (clickId == "Btn_PlayNow")
				{
					
					// gui stays null while BufferingUI shows, until InMainLobby becomes true.
					DestroyGui();
					if(CyteraMgr.Inst.InMainLobby == false)
				    {
                        BufferingUI.Show();
                        while(CyteraMgr.Inst.InMainLobby == false) {yield return null;}
                        BufferingUI.Hide();
				    }
					
					CyteraMgr.Inst.Track(CyteraMgr.Inst.MAIN_MENU_PLAY_NOW);
					ChangeGui("otherUser");
				}else if(clickId == "Btn_Practice")
				{
					StartSinglePlayer();
				}
                

			}else if (guiName == "otherUser") {
				// Waiting begins only once the lobby state reports InPublicLobby.
				while (CyteraMgr.Inst.CurrentStateId != CyteraMgr.State.InPublicLobby){
						yield return null;
					}
				while(gui.name == "otherUser")
				{
					yield return null;
				    timeout = 0;
				    // Each wait for a match starts with timeout at 0. Falling back to the main
				    // lobby, including through the confirm's No, returns to the mode screen.
				    while(!CyteraMgr.Inst.HasMatch){
					
					if(CyteraMgr.Inst.CurrentStateId == CyteraMgr.State.InMainLobby){
						ChangeGui("mode");
						break;
					}
					
					yield return null;
					
					
					
					timeout += Time.deltaTime;
					
					// After secondsTillSinglePlayerPopup (10 by default) a popup appears. Its
					// callback leaves the lobby and starts practice only if no match arrived in
					// the meantime.
					if(!SingleButtonUI.IsOpen && timeout > secondsTillSinglePlayerPopup){
						
					   SingleButtonUI.ShowSmallButton("", (bool flag) => {
						if(CyteraMgr.Inst.HasMatch == false){
							CyteraMgr.Inst.Track(CyteraMgr.Inst.PUBLIC_LOBBY_BACK);
							CyteraMgr.Inst.MainLobby();
							StartSinglePlayer();
					    }
					    } );
				    }
					
					// After lobbyTimeoutSeconds (20 by default) the popup is deactivated and a
					// confirm is shown. Yes keeps waiting; No returns to the main lobby, which the
					// InMainLobby check then turns into the mode screen.
					if(timeout > lobbyTimeoutSeconds){
						
						SingleButtonUI.Deactivated(true); 
						ConfirmUI.Show("LobbyTimeout", "Yes", "No", (bool keepWaiting)  => { 
							if(keepWaiting){
								SingleButtonUI.Deactivated(false);
							}else{
								SingleButtonUI.Disable(); 
								CyteraMgr.Inst.Track(CyteraMgr.Inst.PUBLIC_LOBBY_BACK);
								CyteraMgr.Inst.MainLobby();
						    } 
					    });
						while(ConfirmUI.IsOpen == true){
							yield return null;
						}
						
						// Resetting restarts the lobby timeout countdown once the confirm has
						// closed.
						timeout = 0;
					}
					
					// The back arrow is honored only while unmatched; it leaves the lobby and
					// returns to mode.
					if(CyteraMgr.Inst.HasMatch == false)
						
						if ( gui.Clicked("Btn_BackArrow"))
						{
								CyteraMgr.Inst.Track(CyteraMgr.Inst.PUBLIC_LOBBY_BACK);
								CyteraMgr.Inst.MainLobby();
								ChangeGui("mode");
								break;
						
						};
					
			    }
					// This runs after a match arrives or after a break; the outer loop keeps
					// polling while the screen is still otherUser.
					SingleButtonUI.Disable();
				}
			}
}
	}

	public virtual void StartSinglePlayer()
	{
		DestroyGui();
		// Destroying the screen and stopping coroutines both end Start's menu loop before the
		// match begins.
		StopAllCoroutines();
		CyteraMgr.Inst.Track(CyteraMgr.Inst.MAIN_MENU_PRACTICE);
		DDGame.Inst.StartSinglePlayerMatch(DDGame.Actor.Sentry, DDGame.Transition.Intro);
		menuFX.WalkIntoTheLight();
	}
	
}
