using UnityEngine;
using System.Collections;

/// <summary>
/// "Please wait" overlay made from DDGame's bufferingGUIPrefab, with the Buffering text in its
/// Txt_FirstLine layer. It has no buttons; a level load removes it with the rest of the scene.
/// </summary>
[RequireComponent(typeof(AnimationFX))]
public class BufferingUI : MonoBehaviour
{
	AnimationFX anim;
	private static BufferingUI cInst;

	public static bool IsOpen
	{
		get
		{
			return cInst != null;
		}
	}

	/// <summary>
	/// Showing it again while it is open does nothing.
	/// </summary>
	public static void Show()
	{
		if (cInst != null)
		{
			return;
		}

		cInst = Instantiate(DDGame.Inst.bufferingGUIPrefab) as BufferingUI;
		cInst.anim["Txt_FirstLine"].ShowLocalizedText("Buffering");
	}

	public static void Hide()
	{
		if (cInst != null)
		{
			Destroy(cInst.gameObject);
			cInst = null;
		}
	}

	private void Awake()
	{
		anim = (AnimationFX)GetComponent("AnimationFX");
	}

	private void OnDisable()
	{
		if (cInst == this)
		{
			cInst = null;
		}
	}
}
