/*
 * Plays an AnimationData on a GameObject and exposes its layers by id. Update advances time by
 * real elapsed seconds unless paused, then calls DoUpdate to find the hovered button and plays its
 * rollover sound. OnGUI calls DoGUI, plays the click sound and keeps the clicked layer, which
 * other scripts read through HasClick, Click and Clicked. With instanceData set, Awake clones the
 * data so this component's text and runtime state are its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationFX : MonoBehaviour 
{
	public AnimationData data;
	/// <summary>
	/// Playback position in seconds, kept within 0 to data.Length by ApplyTimeConstraints.
	/// </summary>
	public float time;
	public int depth;
	/// <summary>
	/// Multiplier on real elapsed seconds; a negative value plays backwards.
	/// </summary>
	public float speed = 1;
	public bool loop = true;
	public bool instanceData;
	public bool hide;
	public AudioSource audioSource;
	
	// runtime data
	private float mPrevTime;
	private AnimationData.Layer mClickedLayer;
	private AnimationData.Layer mHoverLayer;

	private string mPrevButtonHover = string.Empty;
	private Dictionary<string, AnimationData.Layer> mIdToLayer;
	private int mPauseCount;

	#region Hookss
	/// <summary>
	/// Pauses nest: this returns true only for the call that starts the pause, and each Pause needs
	/// a matching Unpause.
	/// </summary>
	public bool Pause()
	{
		++mPauseCount;
		return mPauseCount == 1;
	}
	
	/// <summary>
	/// Returns true once every pause is released; extra calls leave the count at zero.
	/// </summary>
	public bool Unpause()
	{
		if (mPauseCount > 0)
		{
			--mPauseCount;
		}
		
		return mPauseCount == 0;
	}

	public bool AtStart
	{
		get
		{
			ApplyTimeConstraints();
			return time == 0;
		}
	}
	
	public bool AtEnd
	{
		get
		{
			ApplyTimeConstraints();
			return time >= data.Length;
		}
	}
	
	public float TimeRatio
	{
		get
		{
			ApplyTimeConstraints();
			return time/data.Length;
		}
	}

	public void SetTimeRatio(float u)
	{
		time = u * data.Length;
	}
	
	public void GotoStart()
	{
		time = 0;
	}
	
	public void GotoEnd()
	{
		time = data.Length;	
	}
	
	public bool HasClick
	{ get { return mClickedLayer != null; } }
	
	public bool Clicked(string id)
	{ return mClickedLayer != null && mClickedLayer.id == id; }

	public AnimationData.Layer Click
	{ get { return mClickedLayer; } }
	
	public AnimationData.Layer Hover
	{ get { return mHoverLayer; } }

	public void SetLayerText(string layerName, string text)
	{
		AnimationData.Layer layer = data.FindLayer(layerName);

		// This keeps structure, though, maybe we should just re-initialize the text
		layer.text.defaultText = text;
	}

	/// <summary>
	/// The id cache is built lazily and filled on each first successful lookup.
	/// </summary>
	public AnimationData.Layer this[string id]
	{
		get
		{
			if (mIdToLayer == null)
			{
				mIdToLayer = new Dictionary<string, AnimationData.Layer>(data.layers.Count);
			}
			
			if (mIdToLayer.ContainsKey(id))
			{
				return mIdToLayer[id];
			}
			
			AnimationData.Layer layer = data.FindLayer(id);
		
			// if it's null for some reason - we don't cache it - e.g. data placeholders for school	
			if (layer != null)
			{
				mIdToLayer[id] = layer;
			}
			
			return layer;
		}
	}

	/// <summary>
	/// Replaces text only for readable layers whose id has a localization entry.
	/// </summary>
	public void LocalizeText()
	{
		if (LocalizationMgr.Inst)
		{
			foreach (AnimationData.Layer layer in data.layers)
			{
				if (layer.isReadableText && LocalizationMgr.Inst.HasEntry(layer.id))
				{
					layer.ShowLocalizedText(layer.id);
				}
			}
		}
	}
	#endregion
	
	#region Unity Methods
	private void Awake()
	{
		if (instanceData)
		{
			data = data.Clone(); 
		}
		
		mPrevTime = Time.realtimeSinceStartup;
		data.DoUpdate(mPrevTime);

		if (!audioSource)
		{
			audioSource = gameObject.AddComponent<AudioSource>();
		}

		LocalizeText();
		
		data.DoUpdate(time);

	}
	
	private void Update()
	{
		// Real time since startup, so playback ignores Time.timeScale.
		float newTime = Time.realtimeSinceStartup;
		
		if (mPauseCount == 0)
		{
			time += speed * (newTime - mPrevTime);
			ApplyTimeConstraints();
		}
		
		// Captured before DoUpdate replaces mHoverLayer.
		bool isNewHover = mHoverLayer == null;
		
		mHoverLayer = data.DoUpdate(time);
		
		if (mHoverLayer != null)
		{
			// Plays when a new hover starts on a layer with a sound, or when the hovered id
			// changes; a layer without a rollover clip plays nothing.
			if (isNewHover && mHoverLayer.onRollOver != null 
			|| mHoverLayer.id != mPrevButtonHover)
			{
				mPrevButtonHover = mHoverLayer.id;
				if (mHoverLayer.onRollOver != null)
				{
					audioSource.clip = mHoverLayer.onRollOver;
					audioSource.Play();
				}
			}
		}
		
		mPrevTime = newTime;
	}
	
	private void OnGUI()
	{
		if (hide)
		{
			return;
		}
		
		GUI.depth = depth;
		// OnGUI runs once per GUI event, so a click stays visible only until the next event
		// replaces it.
		mClickedLayer = data.DoGUI();
		
		if (mClickedLayer != null && mClickedLayer.onClick != null)
		{
			audioSource.clip = mClickedLayer.onClick;
			audioSource.Play();
		}
	}
	#endregion
	
	#region Custom Methods
	/// <summary>
	/// With Length 2 and looping, time -0.5 keeps its sign under % and then becomes 1.5, and time
	/// 2.5 becomes 0.5. Without looping, time is clamped to 0 through Length.
	/// </summary>
	private void ApplyTimeConstraints()
	{
		// always force mod into 0 - end or frame can be displayed wrong
		if (time < 0)
		{
			if (loop)
			{
				time %= data.Length;
				time += data.Length;
			}
			else
			{
				time = 0;
			}
		}
		else if (loop)
		{
			time %= data.Length;
		}
		else if (time > data.Length)
		{
			time = data.Length;
		}
	}
	#endregion
}
