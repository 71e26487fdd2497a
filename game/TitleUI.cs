/*
 * Caches the title screen's AnimationFX in Start and defines no other behaviour.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
[RequireComponent(typeof(AnimationFX))]
public class TitleUI : MonoBehaviour
{
	
	#region Private Variables

	private AnimationFX anim;
	
	#endregion
	
	#region Public Variables

	#endregion
	
	#region Unity Event Functions
	
	public void Start()
	{
		anim = GetComponent(typeof(AnimationFX)) as AnimationFX;
	}
	
	#endregion
}
