/*
 * Caches named layers of the attached AnimationFX when the component starts, covering the mode
 * screen's play-now, login, sign-up, invite and private-room buttons and labels.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(AnimationFX))]
public class ModeUI
	: MonoBehaviour
{
	AnimationFX anim;
	AnimationData.Layer loginText;
	AnimationData.Layer orText;
	AnimationData.Layer signUpText;
	AnimationData.Layer inviteFriendsText;
	AnimationData.Layer privateRoomText;
	AnimationData.Layer loginButton;
	AnimationData.Layer playNowButton;
	AnimationData.Layer playNowText;
	AnimationData.Layer orLabel;
	

	/// <summary>
	/// Looks up the named layers once so later code need not repeat the lookups.
	/// </summary>
	public virtual void Start()
	{
		// RequireComponent keeps an AnimationFX on this object, and every lookup below reads from
		// it, so this must run first.
		anim = GetComponent(typeof(AnimationFX)) as AnimationFX;
		playNowButton = anim["Btn_PlayNow"];
		playNowText = anim["BtnTxt_PlayNow"];
		loginButton = anim["Btn_Login"];
		loginText = anim["BtnTxt_Login"];
		// Two separate layers hold "Or": a button text and a plain label.
		orText = anim["BtnTxt_Or"];
		orLabel = anim["Txt_Or"];
		signUpText = anim["BtnTxt_SignUp"];
		inviteFriendsText = anim["BtnTxt_ToInviteYourFriends"];
		privateRoomText = anim["BtnTxt_PrivateRoom"];
		

		
	}
	
	
	
	
	
}
