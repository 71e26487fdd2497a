using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A reference-counted resource: the first Retain loads it (its dependencies first), the last
/// Release unloads it. Loads run as coroutines on ResourceMgr.
/// </summary>
public abstract class Resource
{
	public string id;
	public ThreadPriority priority = ThreadPriority.Normal;

	protected bool mLoaded;
	private int mRefCount;
	private bool mLoading;
	private List<Resource> mDependencies = new List<Resource>();

	protected Resource(string id)
	{
		this.id = id;
	}

	public bool IsLoaded
	{
		get { return mLoaded; }
	}

	/// <summary>
	/// A coroutine can yield this until the load under way ends; null when nothing is loading.
	/// Each call gets its own waiter, so several coroutines can wait at once.
	/// </summary>
	public Coroutine PendingLoad
	{
		get { return mLoading ? ResourceMgr.Inst.StartCoroutine(DoWaitForLoad()) : null; }
	}

	public void AddDependency(Resource r)
	{
		if (r != this && !mDependencies.Contains(r))
		{
			mDependencies.Add(r);
		}
	}

	public void Retain()
	{
		++mRefCount;

		// A load still under way when the count dropped to zero and rose again simply carries on.
		if (mRefCount == 1 && !mLoaded && !mLoading)
		{
			mLoading = true;
			ResourceMgr.Inst.StartCoroutine(DoLoad());
		}
	}

	/// <summary>
	/// Extra calls never push the count below zero.
	/// </summary>
	public void Release()
	{
		if (mRefCount == 0)
		{
			return;
		}

		if (--mRefCount == 0 && mLoaded)
		{
			Unload();
		}
	}

	private IEnumerator DoLoad()
	{
		foreach (Resource r in mDependencies)
		{
			r.Retain();
		}

		foreach (Resource r in mDependencies)
		{
			while (!r.IsLoaded)
			{
				yield return null;
			}
		}

		IEnumerator load = Load();
		while (load.MoveNext())
		{
			yield return load.Current;
		}

		mLoaded = true;
		mLoading = false;

		// Everyone let go while it was loading.
		if (mRefCount == 0)
		{
			Unload();
		}
	}

	private IEnumerator DoWaitForLoad()
	{
		while (mLoading)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Resources with nothing to reload from (made in the editor) stay loaded.
	/// </summary>
	private void Unload()
	{
		if (!CanUnload)
		{
			return;
		}

		OnUnload();
		mLoaded = false;

		foreach (Resource r in mDependencies)
		{
			r.Release();
		}
	}

	protected virtual bool CanUnload
	{
		get { return true; }
	}

	protected abstract IEnumerator Load();

	protected virtual void OnUnload()
	{
	}
}
