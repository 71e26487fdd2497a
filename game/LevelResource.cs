using UnityEngine;
using System.Collections;

/// <summary>
/// A scene streamed in its bundle: it is loaded once the bundle is, and Application.LoadLevel can
/// then open it. In the editor the scene is built in, so it is loaded from the start.
/// </summary>
public class LevelResource : Resource
{
	private bool mStreamed;

	public LevelResource(string name) : base(name)
	{
		mLoaded = true;
	}

	public LevelResource(string name, AssetBundleResource bundle) : base(name)
	{
		mStreamed = true;
		AddDependency(bundle);
	}

	protected override bool CanUnload
	{
		get { return mStreamed; }
	}

	protected override IEnumerator Load()
	{
		yield break;
	}
}
