/*
 * Plays its AnimationFX once, with looping turned off, and destroys its GameObject when the
 * animation reaches the end.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(AnimationFX))]
public class OneShotUI
	: MonoBehaviour
{
	AnimationFX anim;
	
	
public virtual void Start()
	{
		
		anim = GetComponent(typeof(AnimationFX)) as AnimationFX;
		anim.loop = false;
		
	}
	
	
	
public virtual void Update()
	{
		if (anim.AtEnd)
		    {
			Destroy(gameObject);
		}
	}
	
	
	
}
