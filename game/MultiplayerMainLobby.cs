/*
 * Each GUI pass draws a help box with an OK button while howToPlay is true; pressing OK clears the
 * flag, which hides the box.
 */
using System;
using UnityEngine;
[Serializable]
public class MultiplayerMainLobby
	: MonoBehaviour
{
	private bool howToPlay;
	

	
	public virtual void OnGUI()
	{
		if (howToPlay){
			GUI.Box(new Rect(100, 100, 550, 300), "To win at Click To Win you must press\nthe button labeled \"Click To Win!\".\nIf somebody else clicks \"Click To Win!\" first\nthey win.");
			if (GUI.Button(new Rect(300, 200, 150, 100), "OK"))
				howToPlay = false;
		}
	}
	
	
	
	
	
}
