/*
 * Runs the in-match HUD. Start fills in names and portraits, launches one power-up widget
 * coroutine per gladiator and waits out the countdown. It then eases both energy bars and redraws
 * the score each frame until Escape or the pause button opens a pause overlay, which holds the
 * match paused until the overlay plays back to its start. OnPowerUp, called from HudListener,
 * records short-lived score and health pickups whose timers Update counts down. PowerUpFor merges
 * these with each gladiator's on-deck power-up and shot blocking to decide what the widgets show.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[RequireComponent(typeof(AnimationFX))]
public class HudUI : MonoBehaviour
{ public AnimationFX pausePrefab;
	public Texture2D mute;
	public Texture2D muteOff;
	/// <summary>
	/// Widgets fade in by stepping their layer time toward the max and fade out by stepping toward
	/// the min.
	/// </summary>
	public float powerupShowMinTime;
	public float powerupShowMaxTime;
	/// <summary>
	/// Energy from 0 to 1 maps linearly into these layer-time ranges for the two bars.
	/// </summary>
	public float energyBarLocalMinTime;
	public float energyBarLocalMaxTime;
	public float energyBarRemoteMinTime;
	public float energyBarRemoteMaxTime;
	/// <summary>
	/// Seconds a score or health pickup stays shown after OnPowerUp.
	/// </summary>
	public int durationNonThrowPowerUps;
	public Texture2D powerUpIconScoreBonus;
	public Texture2D powerUpIconEnergyGain;
	public Texture2D powerUpIconQuickShot;
	public Texture2D powerUpIconDeadlyShot;
	public Texture2D powerUpIconDiscDeflect;
	public Texture2D powerUpIconHomingDisc;
	private AnimationFX anim;
	private float smoothedLocalEnergy;
	private float smoothedRemoteEnergy;
	private PowerUp.Type playerPowerUp;
	private PowerUp.Type opponentPowerUp;
	/// <summary>
	/// A negative timer means no pickup is being timed; Update only counts down positive values.
	/// </summary>
	private float playerPowerUpTimer;
	private float opponentPowerUpTimer;
	private Gladiator player;
	private Gladiator opponent;
	public HudUI()
	{
		powerupShowMinTime = 2.6f;
		powerupShowMaxTime = 2.96f;
		energyBarLocalMinTime = 0.6f;
		energyBarLocalMaxTime = 0.8f;
		energyBarRemoteMinTime = 0.81f;
		energyBarRemoteMaxTime = 0.87f;
		durationNonThrowPowerUps = 2;
		smoothedLocalEnergy = 1f;
		smoothedRemoteEnergy = 1f;
		playerPowerUp = PowerUp.Type.None;
		opponentPowerUp = PowerUp.Type.None;
		playerPowerUpTimer = -1;
		opponentPowerUpTimer = -1;
	}

	public virtual IEnumerator Start()
	{
		anim = (AnimationFX)GetComponent(typeof(AnimationFX));
		// set texture for mute toggle button
		anim["Btn_Mute"].image = mute;
		anim["HUD_PlayerEnergyBar"].forceRefresh = true;
		anim["HUD_OpponentEnergyBar"].forceRefresh = true;
		// setup player avatar and name
		anim["Txt_PlayerName"].ShowText(CyteraMgr.Inst.LocalName);
		if (DDGame.Inst.IsSinglePlayer)
		{ 
			// Single player shows a localized actor name for the opponent, and multiplayer shows
			// the remote player's name.
			anim["Txt_OpponentPlayerName"].ShowLocalizedText(DDGame.Inst.KeyFor(DDGame.Inst.RemoteActor));
		} 
		else
		{
			anim["Txt_OpponentPlayerName"].ShowText(CyteraMgr.Inst.RemoteName);
		}
		anim["HUD_PlayerImage"].image = MatchMgr.Inst.Local.gladiator.Rig.icon;
		anim["HUD_OpponentPlayerImage"].image = MatchMgr.Inst.Remote.gladiator.Rig.icon;
		// access to players
		player = MatchMgr.Inst.Local.gladiator;
		opponent = MatchMgr.Inst.Remote.gladiator;
		// start widgets for power ups
		StartCoroutine(DoPowerUpWidgetFor(player));
		// These widget coroutines run on their own, so they keep updating while this loop waits on
		// the countdown or the pause overlay.
		StartCoroutine(DoPowerUpWidgetFor(opponent));
		// wait for countdown to start
		while (MatchMgr.Inst.IsInCountdown)
		{ 
			yield return null;
		}
		// manage score and ui
		while (true)
		{ 
			while (!Input.GetKeyDown(KeyCode.Escape) && !anim.Clicked("Btn_Pause"))
			{ 
				// smooth energy bars
				smoothedLocalEnergy = Ease.Towards(smoothedLocalEnergy, MatchMgr.Inst.Local.gladiator.Energy, 0.9f);
				// For the bar update below, a local energy of 0.5 gives Lerp(0.6, 0.8, 0.5) = 0.7.
				// Taking the Min with anim.time keeps the bar from running ahead of the HUD's
				// intro animation.
				smoothedRemoteEnergy = Ease.Towards(smoothedRemoteEnergy, MatchMgr.Inst.Remote.gladiator.Energy, 0.9f);
				// update energy bars
				anim["HUD_PlayerEnergyBar"].time = Mathf.Min(anim.time, Mathf.Lerp(energyBarLocalMinTime, energyBarLocalMaxTime, smoothedLocalEnergy));
				// update score
				anim["Txt_ScoreNum"].ShowText(ScoreShow());
				anim["HUD_OpponentEnergyBar"].time = Mathf.Min(anim.time, Mathf.Lerp(energyBarRemoteMinTime, energyBarRemoteMaxTime, smoothedRemoteEnergy));
				yield return null;
			} 
			MatchMgr.Inst.Pause();
			var pause = (AnimationFX)Instantiate(pausePrefab);
			// Waits until the overlay no longer plays forward and is back at its start, then
			// removes it and resumes the match.
			while (pause.speed > 0 || !pause.AtStart)
			{ 
				yield return null;
			}
			Destroy(pause.gameObject);
			pause = null;
			MatchMgr.Inst.Unpause();
		}
	}

	public virtual void Update()
	{
		if (playerPowerUpTimer > 0)
		{
			playerPowerUpTimer -= Time.deltaTime;
			// The pickup type is cleared only once the timer goes below zero; a 2-second pickup
			// lasts about 120 frames at 60 fps.
			if (playerPowerUpTimer < 0)
			{ 
				playerPowerUp = PowerUp.Type.None;
			}
		}
		if (opponentPowerUpTimer > 0)
		{
			opponentPowerUpTimer -= Time.deltaTime;
			if (opponentPowerUpTimer < 0)
			{ 
				opponentPowerUp = PowerUp.Type.None;
			}
		}
		// Button clicks are ignored while the countdown runs.
		if (anim.HasClick && !MatchMgr.Inst.IsInCountdown)
		{
			if (anim.Clicked("Btn_Mute"))
			{
				float vol = 0;
				// Toggles the global listener volume between 0 and 1 and passes the new value to
				// the jukebox.
				if (AudioListener.volume == 0)
				{ 
					// The mute texture is shown while sound is on, and muteOff while it is off.
					anim["Btn_Mute"].image = mute;
					vol = (AudioListener.volume = 1);
				} 
				else
				{
					anim["Btn_Mute"].image = muteOff;
					vol = (AudioListener.volume = 0);
				}
				CyteraMgr.Inst.Track(CyteraMgr.Inst.GAME_SOUND);
				Jukebox.Inst.SetVolume(vol);
			}
			if (anim.Clicked("Btn_Fullscreen"))
			{
				if (Screen.fullScreen)
				{ 
					Screen.fullScreen = false;
				} 
				else
				{
					Screen.SetResolution(1024, 768, true);
				}
			}
		}
	}

	private PowerUp.Type PowerUpFor(Gladiator g)
	{
		// Any gladiator other than player is treated as the opponent. A timed pickup comes first,
		// then the on-deck power-up, then ShotBlock while the gladiator is blocking.
		if (g == player)
		{ 
			if (playerPowerUp != PowerUp.Type.None)
			{ 
				return playerPowerUp;
			}
		}
		else
		{
			if (opponentPowerUp != PowerUp.Type.None)
			{ 
				return opponentPowerUp;
			}
		}
		if (g.OnDeckPowerUp == PowerUp.Type.None)
		{
			return g.ShotBlocking ? PowerUp.Type.ShotBlock : PowerUp.Type.None;
		}
		else
		{
			return g.OnDeckPowerUp;
		}
	}

	public virtual void OnPowerUp(Gladiator g, PowerUp.Type p)
	{ 
		// Only score and health pickups are timed here; other types reach the widget through
		// OnDeckPowerUp.
		if (p == PowerUp.Type.GainScore)
		{
			if (g == player) 
			{ 
				playerPowerUp = p;
				playerPowerUpTimer = durationNonThrowPowerUps;
			}
			else
			{ 
				opponentPowerUp = p;
				opponentPowerUpTimer = durationNonThrowPowerUps;
			}
		}
		else if (p == PowerUp.Type.GainHealth)
		{
			if (g == player) 
			{ 
				playerPowerUp = p;
				playerPowerUpTimer = durationNonThrowPowerUps;
			}
			else
			{ 
				opponentPowerUp = p;
				opponentPowerUpTimer = durationNonThrowPowerUps;
			}
		}
	}

	public virtual string ScoreShow()
	{
		var score = 0;
		if (DDGame.Inst.IsMultiPlayer)
		{ 
			score = MatchMgr.Inst.Local.gladiator.Score;
		} 
		else
		{
			// Single player adds the running total to the current match score.
			score = DDGame.Inst.TotalScore + MatchMgr.Inst.Local.gladiator.Score;
		}
		// Pads to seven digits: 42 passes score >= 10 but fails >= 100, giving "00000" + 42 =
		// "0000042". Zero or a negative score gives "0000000", and a million or more is left
		// unpadded.
		return score > 0 ? score >= 10 ? score >= 100 ? score >= 1000 ? score >= 10000 ? score >= 100000 ? score >= 1000000 ? string.Empty + score : "0" + score : "00" + score : "000" + score : "0000" + score : "00000" + score : "000000" + score : "0000000";
	}

	private IEnumerator DoPowerUpWidgetFor(Gladiator g)
	{
		var displayedType = PowerUp.Type.None;
		AnimationData.Layer txtField = (g == player) ? anim["Txt_PlayerPowerUpText"] : anim["Txt_OpponentPowerUpText"];
		AnimationData.Layer icon = (g == player) ? anim["HUD_PlayerPowerUpIcon"] : anim["HUD_OpponentPowerUpIcon"];
		AnimationData.Layer bkgrnd = (g == player) ? anim["HUD_PlayerPowerUpBkgrnd"] : anim["HUD_OpponentPowerUpBkgrnd"];
		// play both widgets to fade
		while (anim.time < powerupShowMinTime)
		{ 
			yield return null;
			// Layer times follow anim.time capped at powerupShowMinTime, so the widgets rest at
			// their hidden pose once the intro passes it.
			txtField.time = Mathf.Min(anim.time, powerupShowMinTime);
			icon.time = Mathf.Min(anim.time, powerupShowMinTime);
			bkgrnd.time = Mathf.Min(anim.time, powerupShowMinTime);
		}
		// start each widget looping on text
		while (true)
		{ 
			displayedType = PowerUpFor(g);
			while (displayedType == PowerUp.Type.None)
			{ 
				yield return null;
				displayedType = PowerUpFor(g);
			}
			// A type with no case here keeps the previous text and icon.
			switch (displayedType)
			{
				case PowerUp.Type.GainScore:
				{
					txtField.ShowLocalizedText("GainScore");
					icon.image = powerUpIconScoreBonus;
					break;
				}
				case PowerUp.Type.GainHealth:
				{
					txtField.ShowLocalizedText("GainHealth");
					icon.image = powerUpIconEnergyGain;
					break;
				}
				case PowerUp.Type.AccelShot:
				{
					txtField.ShowLocalizedText("AccelShot");
					icon.image = powerUpIconQuickShot;
					break;
				}
				case PowerUp.Type.SuperShot:
				{
					txtField.ShowLocalizedText("SuperShot");
					icon.image = powerUpIconDeadlyShot;
					break;
				}
				case PowerUp.Type.ShotBlock:
				{
					txtField.ShowLocalizedText("ShotBlock");
					icon.image = powerUpIconDiscDeflect;
					break;
				}
				case PowerUp.Type.HomingDisc:
				{
					txtField.ShowLocalizedText("HomingDisc");
					icon.image = powerUpIconHomingDisc;
					break;
				}
			}
			// fade in animations
			while (txtField.time.Value < powerupShowMaxTime)
			{ 
				yield return null;
				txtField.StepTimeTowards(powerupShowMaxTime, 1);
				icon.StepTimeTowards(powerupShowMaxTime, 1);
				bkgrnd.StepTimeTowards(powerupShowMaxTime, 1);
			}
			// wait until icon changes
			while (displayedType == PowerUpFor(g))
			{ 
				// PowerUpFor is polled every frame. A change to another type or to None starts the
				// fade-out, and the outer loop then shows the new type.
				yield return null;
			}
			// fade out animations
			while (txtField.time.Value > powerupShowMinTime)
			{ 
				yield return null;
				txtField.StepTimeTowards(powerupShowMinTime, 1);
				icon.StepTimeTowards(powerupShowMinTime, 1);
				bkgrnd.StepTimeTowards(powerupShowMinTime, 1);
			}
		}
	}
}
