/*
 * Connects the game to a minigame API wrapper, using the inherited state field to track progress.
 * Outside the editor, Start launches Load, which initializes the API and then fetches saved data
 * and the username in turn; each step waits on a ResultIndicator that a callback completes. State
 * becomes Idle only after all three steps, and the forwarding methods act only while HaveAPI
 * holds.
 */
using UnityEngine;
using System.Collections;

public class SPCyteraMgr : CyteraMgr
{
	/// <summary>
	/// Initialization blocks while Load is still pending.
	/// </summary>
	public override bool IsInitBlocking
	{
		get { return Pending; }
	}
	
	public bool Pending
	{
		get { return state == State.Pending; }
	}
	
	MinigameAPIWrapper mCyteraAPI = null;
	public MinigameAPIWrapper API
	{
		get
		{
			if (HaveAPI)
				return mCyteraAPI;
			return null;
		}
	}
	
	public bool HaveAPI
	{
		// Pending, Failed and Uninitialized all report no API, so the forwarding calls below do
		// nothing in those states.
		get { return state == State.Idle || state == State.InGame; }
	}
	
	public float initializationTimeoutSeconds = 5.0f;
	
	void Start()
	{
		mCyteraAPI = FindObjectOfType(typeof(MinigameAPIWrapper)) as MinigameAPIWrapper;
		DontDestroyOnLoad(gameObject);
		// A MinigameAPIWrapper must be in the scene; it survives scene loads together with this
		// manager.
		DontDestroyOnLoad(mCyteraAPI.gameObject);
		
		if (!Application.isEditor)
		{
			state = State.Pending;
			StartCoroutine(Load());
		}
		else
		{
			// In the editor the API is never contacted, and HaveAPI stays false.
			state = State.Failed;
		}
	}
	
	public class ResultIndicator
	{
		public bool complete;
		public string message;
		
		public ResultIndicator()
		{
			Reset();
		}
		
		public bool Success
		{
			// Only the exact string "No error" counts as success; the empty message left by Reset
			// does not.
			get { return message == "No error"; }
		}
		
		public void Reset()
		{
			complete = false;
			message = string.Empty;
		}
		
		public void Callback(string err)
		{
			complete = true;
			message = err;
			if (!Success)
			{
				Debug.LogWarning("CyteraAPI:Error(" + err + ")");
			}
		}
	}
	
	IEnumerator Load()
	{
		ResultIndicator result = new ResultIndicator();
		
		// init api
		System.Collections.ArrayList args = new System.Collections.ArrayList();
		args.Add(new MinigameAPIClasses.destroyDelegate(OnDestroy));
		args.Add(new MinigameAPIClasses.pauseDelegate(OnPause));
		args.Add(new MinigameAPIClasses.volumeDelegate(OnVolume));
		mCyteraAPI.init(args, new MinigameAPIClasses.apiInitDelegate(result.Callback));
		
		float loadSeconds = 0;
		while (!result.complete)
		{
			// Only the init step has a timeout: the default 5 seconds is about 300 frames at 60
			// fps.
			if (loadSeconds > initializationTimeoutSeconds)
			{
				Debug.LogWarning("CyteraAPI:Timeout");
				state = State.Failed;
				yield break;
			}
			yield return null;
			loadSeconds += Time.deltaTime;
		}
		
		if (!result.Success)
		{
			state = State.Failed;
			yield break;
		}
		
		result.Reset();
		mCyteraAPI.dataStorageService.retrieveData(delegate(string data, string err) {
			result.Callback(err);
			// Saved data is applied only on "No error", but Load continues either way.
			if (result.Success)
				DDGame.Inst.FromJson(data);
		});
		// wait for result
		while (!result.complete)
			yield return null;
		
		result.Reset();
		mCyteraAPI.userService.getUsername(delegate(string username) {
			result.complete = true;
			// An empty or null name keeps the default "User".
			if (!string.IsNullOrEmpty(username))
			{
				mUserName = username;
			}
		});
		// wait for result
		while (!result.complete)
			yield return null;
		
		// Reached after all three callbacks, so a failed data load still ends in Idle.
		state = State.Idle;

	}
	
	// interface
	
	public override string LocalName
	{
		get { return mUserName; }
	}
	
	string mUserName = "User";
	
	public override void MetagameEvent(string evt)
	{
		Debug.Log("Achievement Unlocked: " + evt);
		
		// Events are always logged but are sent only while HaveAPI holds.
		if(HaveAPI)
		{
			mCyteraAPI.metagameService.submitGameEvent(evt);
		}
	}
	
	public override void StartGame(int level, int score)
	{
		if(HaveAPI)
		{
			mCyteraAPI.metagameService.startGame(level, score);
		}
	}
	
	public override void StartLevel(int level, int score)
	{
		if(HaveAPI)
		{
			mCyteraAPI.metagameService.startLevel(level, score);
		}
	}
	
	public override void EndLevel(int level, int score)
	{
		if(HaveAPI)
		{
			mCyteraAPI.metagameService.endLevel(level, score);
		}
	}
	
	public override void EndGame(int level, int score, bool isWinner)
	{
		if(HaveAPI)
		{
			mCyteraAPI.metagameService.endGame(level, score);
		}
	}
	
	public override void OnSetVolume(float v)
	{
		if(HaveAPI)
		{
			mCyteraAPI.gameService.notifySiteThatGameVolumeHasChanged(v);
		}
	}
	
	public override void GetVolume()
	{
		if(HaveAPI)
		{
			mCyteraAPI.gameService.getVolume();
		}
	}
	
	public override void StoreData(string data)
	{
		if(HaveAPI)
		{
			mCyteraAPI.dataStorageService.storeData(data, new MinigameAPIClasses.storeDataDelegate(delegate(string err) {}));
		}
	}
	
	public void InGameVolumeChange(int volume)
	{
		mInGameVolume = volume;
		SetGameVolume();
	}
	
	public override void SetGameVolume()
	{
		// Site and in-game volumes multiply and are then clamped to 0..1: site 0.8 with in-game 2
		// gives 1.6, clamped to 1.
		AudioListener.volume = Mathf.Clamp(mCyteraVolume * mInGameVolume, 0, 1);
	}
	
	// game state callbacks
	
	float mCyteraVolume = 1;
	float mInGameVolume = 1;
	
	void OnDestroy()
	{
		Debug.Log("CyteraAPI:Destroy:");
	
		// Also passed to the API as its destroy callback in Load; either call makes HaveAPI false.
		state = State.Uninitialized;
	}
	
	public override void OnPause(bool isPaused)
	{
		// Records and logs the request in wantsPause; nothing here pauses the game itself.
		wantsPause = isPaused;
		
		Debug.Log("CyteraAPI:Pause: " + isPaused);
	}
	
	public override void OnVolume(float volume)
	{
		mCyteraVolume = volume;
		SetGameVolume();
		
		Debug.Log("CyteraAPI:Volume: " + Mathf.FloorToInt(100 * volume));
	}
}
