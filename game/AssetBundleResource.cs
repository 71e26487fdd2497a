using UnityEngine;
using System.Collections;

/// <summary>
/// A bundle file beside the player (its id is its path under Application.dataPath), fetched
/// through WWW once its dependencies are loaded.
/// </summary>
public class AssetBundleResource : Resource
{
	private AssetBundle mBundle;

	public AssetBundleResource(string path) : base(path)
	{
	}

	public AssetBundle Bundle
	{
		get { return mBundle; }
	}

	protected override IEnumerator Load()
	{
		WWW www = new WWW(Application.dataPath + "/" + id);
		www.threadPriority = priority;
		yield return www;

		if (www.error != null)
		{
			Debug.LogError("AssetBundleResource.Load(): " + id + ": " + www.error);
		}

		mBundle = www.assetBundle;
	}

	protected override void OnUnload()
	{
		if (mBundle != null)
		{
			mBundle.Unload(false);
			mBundle = null;
		}
	}
}
