/*
 * Shows one modal confirmation popup built on AnimationFX and reports the Yes or No choice through
 * a callback. Show instantiates the prefab, stores the callback and fills the header, message and
 * OK text. Update holds the opening animation at 0.9 and starts closing on a button or Escape. It
 * destroys the object once time is back at zero while playing at closingSpeed. OnDisable clears
 * the static instance so the next Show can open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AnimationFX))]
public class AlertUI : MonoBehaviour
{
	AnimationFX anim;
	public float closingSpeed;
	private static AlertUI cInst;
	public System.Action<bool> mCallback;
	private bool mEscToCancel = true;

	public static AlertUI Inst
	{
		get
		{
			return cInst;
		}
	}
	
	public static bool IsOpen
	{
		get
		{
			return cInst != null;
		}
	}
	
	public static IEnumerator Show(string msg)
	{
		return null;
	}
	
	public static void Show(string header, string msg, System.Action<bool> callback)
	{
		// While an alert is open, further calls return at once and their callbacks are never
		// invoked.
		if(cInst != null)
		{
			return;
		}
		
		cInst = Instantiate(DDGame.Inst.alertUIPrefab) as AlertUI;
		cInst.mCallback = callback;
		cInst.mEscToCancel = true;
		
		cInst.anim["Txt_Confirmation_AlertUI"].ShowLocalizedText(header);
		cInst.anim["Txt_FirstLine_AlertUI"].ShowLocalizedText(msg);
		cInst.anim["BtnTxt_OK"].ShowLocalizedText("OK");
	}

	private void Awake()
	{
		anim = (AnimationFX)GetComponent("AnimationFX");
	}
	
	private void Update()
	{
		if (anim.time > .9)
		{
			anim.time = .9f;
		}
		
		// Escape closes the popup without invoking the callback.
		if (mEscToCancel && Input.GetKeyDown(KeyCode.Escape))
		{
			anim.speed = closingSpeed;
		}
		
		if (anim.HasClick)
		{
			switch (anim.Click.id)
			{
				case "Btn_Yes":
					anim.speed = closingSpeed;
					
					if (mCallback != null) 
					{
						mCallback(true); 
						// Cleared after the first call so a second click during closing cannot
						// report again.
						mCallback = null;
					}
						
					break;
				
				case "Btn_No":
					anim.speed = closingSpeed;
					
					if (mCallback != null) 
					{
						mCallback(false); 
						mCallback = null;
					}
						
					break;
			}	
		}
		
		if (anim.time == 0 && anim.speed == closingSpeed)
		{
			Destroy(gameObject);
		}
	}
	
	private void OnDisable()
	{	
		if(cInst == this)
		{
			cInst = null;
		}
	}
}
