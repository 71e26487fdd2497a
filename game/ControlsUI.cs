/*
 * Drives a controls help panel. Start caches named animation layers from the sibling AnimationFX,
 * and each Update checks whether the mouse is over the mouse-scheme or the keyboard-scheme button.
 * The layers of a hovered group are stepped toward time 0.6, and those of an unhovered group back
 * toward 0. The two groups are handled independently, so both can be stepped in the same frame.
 */
using System;

using UnityEngine;

[Serializable]
[RequireComponent(typeof(AnimationFX))]
public class ControlsUI : MonoBehaviour
{
	AnimationFX anim;
	
	AnimationData.Layer mouseControlsBG;
	AnimationData.Layer mouseControlsImage;
	AnimationData.Layer normalJump;
	AnimationData.Layer normalThrow;
	AnimationData.Layer normalAim;
	
	AnimationData.Layer keyboardControlsBG;
	AnimationData.Layer keyboardControlsImage;
	AnimationData.Layer expertJump;
	AnimationData.Layer expertThrow;
	AnimationData.Layer expertAim;
	AnimationData.Layer expertMove;
	
	public virtual void Start()
	{
		// The lookups by name depend on these layer names existing in the AnimationFX data; Unity
		// runs Start before the first Update, so the cached fields are filled in time.
		anim = (AnimationFX) GetComponent(typeof(AnimationFX));
		
		mouseControlsBG = anim["control_normalBG"];
		mouseControlsImage = anim["control_normal"];
		normalJump = anim["Txt_Jump_normal"];
		normalThrow = anim["Txt_ThrowDisc_normal"];
		normalAim = anim["Txt_MoveAim_normal"];
		
		keyboardControlsBG = anim["control_expertBG"];
		keyboardControlsImage = anim["control_expert"];
		expertJump = anim["Txt_Jump_expert"];
		expertThrow = anim["Txt_ThrowDisc_expert"];
		expertAim = anim["Txt_Aim_expert"];
		expertMove = anim["Txt_Move_expert"];
	}

	public virtual void Update()
	{
		// Hover is read again every frame, so leaving the button reverses the stepping toward 0 on
		// the next Update; the second argument is 1 in every call.
		if (anim["Btn_MouseBG"].isUnderMouse)
		{
			mouseControlsBG.StepTimeTowards(0.6f, 1);
			mouseControlsImage.StepTimeTowards(0.6f, 1);
			normalJump.StepTimeTowards(0.6f, 1);
			normalThrow.StepTimeTowards(0.6f, 1);
			normalAim.StepTimeTowards(0.6f, 1);
		}
		else
		{
			mouseControlsBG.StepTimeTowards(0, 1);
			mouseControlsImage.StepTimeTowards(0, 1);
			normalJump.StepTimeTowards(0, 1);
			normalThrow.StepTimeTowards(0, 1);
			normalAim.StepTimeTowards(0, 1);
		}
		
		if(anim["Btn_KeyboardBG"].isUnderMouse)
		{
			keyboardControlsBG.StepTimeTowards(0.6f, 1);
			keyboardControlsImage.StepTimeTowards(0.6f, 1);
			expertJump.StepTimeTowards(0.6f, 1);
			expertThrow.StepTimeTowards(0.6f, 1);
			expertAim.StepTimeTowards(0.6f, 1);
			expertMove.StepTimeTowards(0.6f, 1);
		}
		else
		{
			keyboardControlsBG.StepTimeTowards(0, 1);
			keyboardControlsImage.StepTimeTowards(0, 1);
			expertJump.StepTimeTowards(0, 1);
			expertThrow.StepTimeTowards(0, 1);
			expertAim.StepTimeTowards(0, 1);
			expertMove.StepTimeTowards(0, 1);
		}
	}
}
