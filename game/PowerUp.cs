/*
 * A pickup that reacts when a player or a disc touches its trigger. It credits the gladiator
 * involved, shows a localized popup for the local player and reports the pickup to the match
 * spawner. In single player, Start reads a lifetime for its type from the local spawner, and a
 * coroutine reports the pickup as triggered once that time passes. The triggered flag stops later
 * touches from crediting anyone.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Rigidbody))]
public class PowerUp : MonoBehaviour
{
	/// <summary>
	/// The integer value of each type indexes the spawner's prefab array and the local spawner's
	/// duration lookup, so the order matters.
	/// </summary>
	public enum Type
	{
		GainScore,
		GainHealth,
		SuperShot,
		AccelShot,
		ShotBlock,
		HomingDisc,
		None
	}
	
	public Type type;
	public Vector3 emitterOffset = Vector3.up;
	[HideInInspector]
	public Transform posePrefab;
	public ParticleEmitter emitterPrefab;
	private float duration;
	private GuiPopupFX mGuiPopup;
	
	public int floor;
	[HideInInspector]
	public int powerUpInstanceId;
	private bool mTriggered;
	
	public bool Triggered
	{
		get 
		{
			return mTriggered;
		}
	}
	
	private void Start()
	{
		if(DDGame.Inst.IsSinglePlayer)
		{
			duration = MatchMgr.Inst.Spawner.LocalSpawner.Duration((int)type);
			StartCoroutine(DoWaitAndGoAway());
		}
	}

	private IEnumerator DoWaitAndGoAway()
	{
		yield return new WaitForSeconds(duration);		
		mTriggered = true;
		MatchMgr.Inst.Spawner.OnPowerUpTrigger(this);
	}
	
	public void ShowPopup(Vector3 location, string text, bool fromObject)
	{
		mGuiPopup = (GuiPopupFX)Instantiate(DDGame.Inst.guiPopup);

		mGuiPopup.text = Text(text);
		if(fromObject)
		{
			mGuiPopup.LocationFromObject(floor, location);
		}
		else
		{
			mGuiPopup.LocationFromUI(location);
		}
	}
	
	/// <summary>
	/// Falls back to the key in parentheses in the editor and a single space elsewhere.
	/// </summary>
	private string Text(string text)
	{
		if (LocalizationMgr.Inst && LocalizationMgr.Inst.HasEntry(text))
		{
			return LocalizationMgr.Inst[text];
		}
		
		if (Application.isEditor)
		{
			return "(" + text + ")";
		}
		
		return " ";
	}
	
	private void OnTriggerEnter(Collider c)
	{
		if(mTriggered)
		{
			return;
		}
		
		if(c.CompareTag("Disc") || c.CompareTag("Player"))
		{
			// Stops the lifetime coroutine so an expiry report does not follow the capture.
			StopAllCoroutines();
			
			if(c.CompareTag("Player"))
			{
				Gladiator glad = c.GetComponent<Gladiator>();
				
				if (glad == MatchMgr.Inst.Local.gladiator)
				{
					ShowPopup(transform.position, type.ToString(), true);
				}
				
				glad.PowerUpCapture(this);
			}
			else
			{
				// A disc credits its owner.
				Gladiator glad = c.GetComponent<Disc>().Owner;
				
				if (glad == MatchMgr.Inst.Local.gladiator)
				{
					ShowPopup(transform.position, type.ToString(), true);
				}
				
				glad.PowerUpCapture(this);
			}
	
			Trigger();
		}
	}
	
	/// <summary>
	/// Reports to the spawner only on the first call.
	/// </summary>
	public void Trigger()
	{
		if(!mTriggered)
		{
			mTriggered = true;
			MatchMgr.Inst.Spawner.OnPowerUpTrigger(this);
		}
	}
}
