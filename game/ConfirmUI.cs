using UnityEngine;
using System.Collections;

/// <summary>
/// Yes/No question made from DDGame's confirmGUIPrefab. Layers: Txt_FirstLine (the question),
/// Btn_Yes/BtnTxt_Yes and Btn_No/BtnTxt_No.
/// </summary>
[RequireComponent(typeof(AnimationFX))]
public class ConfirmUI : MonoBehaviour
{
	AnimationFX anim;
	public float closingSpeed = -1;
	private static ConfirmUI cInst;
	private System.Action<bool> mCallback;
	private bool mClosing;

	/// <summary>
	/// Stays true until the closing animation has run back and the dialog is gone.
	/// </summary>
	public static bool IsOpen
	{
		get
		{
			return cInst != null;
		}
	}

	public static void Show(string msg, System.Action<bool> callback)
	{
		Show(msg, "Yes", "No", callback);
	}

	/// <summary>
	/// Only one at a time; a call while one is open is dropped, along with its callback.
	/// </summary>
	public static void Show(string msg, string yes, string no, System.Action<bool> callback)
	{
		if (cInst != null)
		{
			return;
		}

		cInst = Instantiate(DDGame.Inst.confirmGUIPrefab) as ConfirmUI;
		cInst.mCallback = callback;

		cInst.anim["Txt_FirstLine"].ShowLocalizedText(msg);
		cInst.anim["BtnTxt_Yes"].ShowLocalizedText(yes);
		cInst.anim["BtnTxt_No"].ShowLocalizedText(no);
	}

	private void Awake()
	{
		anim = (AnimationFX)GetComponent("AnimationFX");
		// Plays once and holds at the end; closing runs it back to the start.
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

		// Escape closes it unanswered, as AlertUI does.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Close();
		}
		else if (anim.HasClick)
		{
			switch (anim.Click.id)
			{
				case "Btn_Yes":
					Answer(true);
					break;

				case "Btn_No":
					Answer(false);
					break;
			}
		}
	}

	private void Answer(bool confirmed)
	{
		Close();

		if (mCallback != null)
		{
			mCallback(confirmed);
			mCallback = null;
		}
	}

	private void Close()
	{
		mClosing = true;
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
