using UnityEngine;
using System.Collections;

/// <summary>
/// An asset in a bundle, loaded from it by name once the bundle is; or, in the editor, an object
/// given up front, which is loaded from the start and stays so.
/// </summary>
public class AssetResource : Resource
{
	private AssetBundleResource mBundle;
	private Object mAsset;

	public AssetResource(string name, AssetBundleResource bundle) : base(name)
	{
		mBundle = bundle;
		AddDependency(bundle);
	}

	public AssetResource(string name, Object asset) : base(name)
	{
		mAsset = asset;
		mLoaded = true;
	}

	public Object Asset
	{
		get { return mAsset; }
	}

	public GameObject AssetAsGameObject
	{
		get { return mAsset as GameObject; }
	}

	protected override bool CanUnload
	{
		get { return mBundle != null; }
	}

	protected override IEnumerator Load()
	{
		if (mBundle.Bundle != null)
		{
			mAsset = mBundle.Bundle.Load(id);
		}

		if (mAsset == null)
		{
			Debug.LogError("AssetResource.Load(): " + id + " not found in " + mBundle.id);
		}

		yield break;
	}

	protected override void OnUnload()
	{
		mAsset = null;
	}
}
