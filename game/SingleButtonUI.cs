using UnityEngine;
using System.Collections;

/// <summary>
/// A one-button offer made from DDGame's singleButtonGUIPrefab: Btn_Ok answers true and closes.
/// Its label is the prefab's own (the lobby's layer BtnTxt_SinglePlayer, which AnimationFX
/// localizes by its id); a message, when given, goes into Txt_FirstLine.
/// </summary>
[RequireComponent(typeof(AnimationFX))]
public class SingleButtonUI : MonoBehaviour
{
	AnimationFX anim;
	public float closingSpeed = -1;
	private static SingleButtonUI cInst;
	private System.Action<bool> mCallback;
	private bool mClosing;

	public static bool IsOpen
	{
		get
		{
			return cInst != null;
		}
	}

	/// <summary>
	/// Only one at a time; a call while one is open is dropped, along with its callback.
	/// </summary>
	public static void ShowSmallButton(string msg, System.Action<bool> callback)
	{
		if (cInst != null)
		{
			return;
		}

		cInst = Instantiate(DDGame.Inst.singleButtonGUIPrefab) as SingleButtonUI;
		cInst.mCallback = callback;

		if (msg.Length > 0)
		{
			cInst.anim["Txt_FirstLine"].ShowLocalizedText(msg);
		}
	}

	/// <summary>
	/// A deactivated button is hidden and takes no clicks (e.g. while another dialog asks).
	/// </summary>
	public static void Deactivated(bool deactivated)
	{
		if (cInst != null)
		{
			cInst.anim.hide = deactivated;
		}
	}

	/// <summary>
	/// Closes it unanswered; nothing happens when none is open.
	/// </summary>
	public static void Disable()
	{
		if (cInst != null)
		{
			cInst.Close();
		}
	}

	private void Awake()
	{
		anim = (AnimationFX)GetComponent("AnimationFX");
		anim.loop = false;
	}

	private void Update()
	{
		if (mClosing)
		{
			if (anim.AtStart)
			{
				Destroy(gameObject);
			}

			return;
		}

		if (anim.hide)
		{
			return;
		}

		// Escape closes it unanswered, as AlertUI does.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Close();
		}
		else if (anim.Clicked("Btn_Ok"))
		{
			System.Action<bool> callback = mCallback;
			Close();

			if (callback != null)
			{
				callback(true);
			}
		}
	}

	private void Close()
	{
		mClosing = true;
		mCallback = null;
		anim.hide = false;
		anim.speed = closingSpeed;
	}

	private void OnDisable()
	{
		if (cInst == this)
		{
			cInst = null;
		}
	}
}
