/*
 * Shows the localized text for DDGame's RemoteKey as the opponent title, waits for the animation
 * to end, then destroys its GameObject.
 */
using System;

using System.Collections;
using UnityEngine;


[Serializable]
[RequireComponent(typeof(AnimationFX))]
public class OpponentTitleUI
	: MonoBehaviour
{
	AnimationFX anim;

	public virtual IEnumerator Start()
	{
		anim = GetComponent(typeof(AnimationFX)) as AnimationFX;
		
		anim["Txt_OpponentTitle"].ShowLocalizedText(DDGame.Inst.RemoteKey);


		while(anim.AtEnd == false) yield return null;
		

        Destroy(gameObject);
	}
	
	
}
