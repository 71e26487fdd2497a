/*
 * Builds and serves a registry of resources keyed by string id, from one component that persists
 * across scene loads. Start fills the registry once, from publishData in the editor or from
 * dependencyGraph elsewhere, then sends OnResourcesReady. Register, Load and Find all use the
 * registry, which stays null until Start runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ResourceMgr : MonoBehaviour
{
	public PublishData			publishData;
	public DependencyGraph		dependencyGraph;
	
	/// <summary>
	/// Set in OnEnable, so Inst is null until a ResourceMgr is enabled, and the last one enabled
	/// wins.
	/// </summary>
	private static ResourceMgr	cInst;
	protected Dictionary<string, Resource> mRegistry;


	public static ResourceMgr Inst
	{
	    get { return cInst; }
	}
	
	public void Register(Resource r)
	{
		if (mRegistry.ContainsKey(r.id))
		{
			Debug.LogWarning("Resource.Register(): Duplicate Resource ID ("+r.id+"), Ignoring");
			return;
		}
		
		mRegistry.Add(r.id, r);
	}
	
	public IEnumerator<Resource> AllResources
	{
		get {return mRegistry.Values.GetEnumerator();}
	}
	
	/// <summary>
	/// A missing id makes the indexer throw, and the catch turns that, or any exception from
	/// Retain, into null. Retain runs only when a resource is found.
	/// </summary>
	public Resource Load(string id)
	{
		try
		{
			Resource r = mRegistry[id];
			r.Retain();
			return r;
		}
		catch
		{
			return null;
		}
	}
	
	/// <summary>
	/// Unlike Load, this does not call Retain. A missing id throws, and a resource of another type
	/// yields null.
	/// </summary>
	public T Find<T>(string id) where T : Resource
	{
		return mRegistry[id] as T;
	}
	

	/// <summary>
	/// Sets the singleton instance reference.
	/// </summary>
	void OnEnable()
	{
		cInst = this;
	}
	
	/// <summary>
	/// Configures this instance.
	/// </summary>
	void Start()
	{
		DontDestroyOnLoad(this);
		mRegistry = new Dictionary<string, Resource>();
		
		if (Application.isEditor)
		{
			// For Testing/Debug in the editor, we register only the assets too since we don't have bundles
			foreach (PublishData.Bundle b in publishData.bundles)
				foreach (Object obj in b.assets)
					Register(new AssetResource(obj.name, obj));
					
			foreach (PublishData.Player p in publishData.streamedPlayers)
				foreach (PublishData.Level l in p.levels)
					Register(new LevelResource(l.scene.name));
		}
		else
		{
			// Register bundles and assets
			foreach (DependencyGraph.Bundle b in dependencyGraph.bundles)
			{
				// Bundles are registered in list order. The indirect dependency lookup at the end
				// of each pass finds a child only by its path, so the child must appear earlier in
				// the list, or the indexer throws.
				AssetBundleResource bundle = new AssetBundleResource(b.path);
				bundle.priority	= b.priority;
				Register(bundle);
				
				foreach (string asset in b.assets)
					Register(new AssetResource(asset, bundle));
					
				foreach (string level in b.levels)
					Register(new LevelResource(level, bundle));
				
				// Add Indirect Dependencies too
				if (b.indirectDependencies != null)
					foreach (int childIndex in b.indirectDependencies)
						bundle.AddDependency(mRegistry[dependencyGraph.bundles[childIndex].path]);
			}
		}

		// Sent only after the registry is full. DontRequireReceiver means no error is raised when
		// nothing on this GameObject handles it.
		SendMessage("OnResourcesReady", SendMessageOptions.DontRequireReceiver);
	}

	[System.Serializable]
	public class DependencyGraph
	{
		public List<Bundle> bundles;

		[System.Serializable]
		public class Bundle
		{
			public string path;
			public ThreadPriority priority;
			public List<string> assets;
			public List<string> levels;
			public List<int> indirectDependencies;

			/// <summary>
			/// Creates the list on first use and skips indexes already present, so each dependency
			/// is stored once.
			/// </summary>
			public void AddIndirectDependency(int index)
			{
				if (indirectDependencies == null)
					indirectDependencies = new List<int>();

				if (!indirectDependencies.Contains(index))
					indirectDependencies.Add(index);
			}
		}
	}
}
