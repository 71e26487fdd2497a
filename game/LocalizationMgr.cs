using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The game's texts by key, read from Localization.txt beside the player (key=value lines, UTF-8;
/// blank lines and lines starting with # are skipped). isPending stays true until the file is read.
/// </summary>
public class LocalizationMgr : MonoBehaviour
{
	private static LocalizationMgr cInst;
	private Dictionary<string, string> mEntries = new Dictionary<string, string>();
	private bool mPending = true;

	public static LocalizationMgr Inst
	{
		get { return cInst; }
	}

	public bool isPending
	{
		get { return mPending; }
	}

	public bool HasEntry(string key)
	{
		return mEntries.ContainsKey(key);
	}

	/// <summary>
	/// Null for a missing key.
	/// </summary>
	public string this[string key]
	{
		get
		{
			string s;
			mEntries.TryGetValue(key, out s);
			return s;
		}
	}

	private void OnEnable()
	{
		cInst = this;
	}

	private IEnumerator Start()
	{
		DontDestroyOnLoad(this);

		WWW www = new WWW(Application.dataPath + "/Localization.txt");
		yield return www;

		if (www.error != null)
		{
			Debug.LogWarning("LocalizationMgr: " + www.error);
		}
		else
		{
			string text = System.Text.Encoding.UTF8.GetString(www.bytes).TrimStart('\uFEFF');
			foreach (string line in text.Split('\n'))
			{
				int eq = line.IndexOf('=');
				if (eq > 0 && !line.StartsWith("#"))
				{
					mEntries[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
				}
			}
		}

		mPending = false;
	}
}
