/*
 * Declares a component that requires an AnimationFX and has empty Start and Update hooks.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(AnimationFX))]
public class OtherUserUI
	: MonoBehaviour
{
	AnimationFX anim;
	

	public virtual void Start()
	{
	}
	
	public virtual void Update()
	{
		
	}
	
	
	
}
