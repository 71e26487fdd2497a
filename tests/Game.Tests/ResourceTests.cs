using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ResourceTests
{
	// J2: the player registers bundles, assets and levels from the dependency graph; a bundle the
	// common one depends on indirectly loads with it; assets load through their bundle.
	[Fact]
	public void PlayerRegistersTheGraphAndLoadsThroughBundles()
	{
		Run.Start();
		List<ResourceMgr.DependencyGraph.Bundle> bundles = ResourceMgr.Inst.dependencyGraph.bundles;
		bundles.Insert(0, new ResourceMgr.DependencyGraph.Bundle {
			path = "fonts.assetBundle", assets = new List<string> { "MenuFont" }, levels = new List<string>() });
		bundles[1].AddIndirectDependency(0);
		bundles[1].AddIndirectDependency(0);
		Host.RegisterBundle(Host.DataPath + "/fonts.assetBundle", Host.NewBundle(new Dictionary<string, Object> { { "MenuFont", new Font() } }));
		Run.Do("wait 3");
		Assert.Single(bundles[1].indirectDependencies);
		Assert.True(ResourceMgr.Inst.Find<AssetBundleResource>("fonts.assetBundle").IsLoaded);
		Assert.False(ResourceMgr.Inst.Find<LevelResource>("GuestQuickPlay").IsLoaded);

		AssetResource male = ResourceMgr.Inst.Find<AssetResource>("MaleFX");
		Assert.Null(male.PendingLoad);
		male.Retain();
		Assert.NotNull(male.PendingLoad);
		Assert.Null(male.Asset);
		Run.Do("wait 2");
		Assert.True(male.IsLoaded);
		Assert.Equal("MaleFX", male.AssetAsGameObject.name);
		male.Release();
		male.Release();
		Assert.False(male.IsLoaded);
		Assert.Null(male.Asset);

		ResourceMgr.Inst.Register(new LevelResource("GuestQuickPlay"));
		Assert.True(Run.Saw("Duplicate Resource ID (GuestQuickPlay), Ignoring"));
		Assert.False(ResourceMgr.Inst.Find<LevelResource>("GuestQuickPlay").IsLoaded);
	}

	// Let go while loading: the load ends, then it unloads at once.
	[Fact]
	public void ReleaseDuringTheLoadUnloadsWhenItEnds()
	{
		Run.Start();
		Run.Do("wait 3");
		AssetResource font = ResourceMgr.Inst.Find<AssetResource>("FemaleFX");
		font.Retain();
		font.Release();
		Run.Do("wait 3");
		Assert.False(font.IsLoaded);
		Assert.Null(font.Asset);
	}

	// A bundle file that is not there: the load reports it and the asset is not found.
	[Fact]
	public void MissingBundleIsReported()
	{
		Run.Start();
		ResourceMgr.Inst.dependencyGraph.bundles.Add(new ResourceMgr.DependencyGraph.Bundle {
			path = "missing.assetBundle", assets = new List<string> { "Ghost" }, levels = new List<string>() });
		Run.Do("wait 3");
		ResourceMgr.Inst.Load("Ghost");
		Run.Do("wait 3");
		Assert.True(Run.Saw("AssetBundleResource.Load(): missing.assetBundle: Couldn't open file"));
		Assert.True(Run.Saw("AssetResource.Load(): Ghost not found in missing.assetBundle"));
		Assert.Null(ResourceMgr.Inst.Load("NoSuchId"));
	}

	// In the editor the publish data's assets and levels are loaded from the start and stay so.
	[Fact]
	public void EditorRegistersThePublishData()
	{
		Run.Start("--editor");
		Run.Do("wait 2");
		AssetResource male = ResourceMgr.Inst.Find<AssetResource>("MaleFX");
		Assert.True(male.IsLoaded);
		male.Retain();
		male.Release();
		Assert.NotNull(male.AssetAsGameObject);
		Assert.True(ResourceMgr.Inst.Find<LevelResource>("DiscMainMenu").IsLoaded);
		Assert.Throws<KeyNotFoundException>(() => ResourceMgr.Inst.Find<AssetBundleResource>(Play.Bundle));
	}
}
