/*
 * Stores log messages in an asset list and echoes each to the console.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationClipHistory : ScriptableObject
{
	public List<string> logs;
	
	public void Log(string msg)
	{
		logs.Add(msg);
		Debug.Log(msg);
	}
}
