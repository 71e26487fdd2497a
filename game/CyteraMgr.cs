/*
 * Provides one globally reachable, scene-persistent component through Inst and declares
 * overridable hooks for sessions, levels, pause, volume, stored data, tracking and menu text.
 * Every method here is empty and every property returns a fixed answer: disconnected, guest, no
 * opponent or match, single player, -1 level defaults and empty strings. Code calling through Inst
 * gets that offline, single-player behaviour unless a subclass overrides these members. Inst is
 * set when a component is enabled and cleared when one is disabled, so it is only usable while an
 * instance is active.
 */
using UnityEngine;

public class CyteraMgr : MonoBehaviour
{
	/// <summary>
	/// Count follows the seven named states and is the initial value of the state field, outside
	/// the named range.
	/// </summary>
	public enum State
	{
		Disconnected = 0,
		Pending = 1,
		Idle = 2,
		Uninitialized = 3,
		Failed = 4,
		InMainLobby = 5,
		InPublicLobby = 6,
		InGame = 7,
		Count = 8,
	}
	
	/// <summary>
	/// Nothing in this class writes this field and CurrentStateId does not read it, so it stays at
	/// Count unless other code sets it.
	/// </summary>
	public State state = State.Count;
	public float volume = 1f;
	public bool wantsPause = false;
	
	private static CyteraMgr cInst;
	
	/// <summary>
	/// Null before any instance is enabled and again after any instance is disabled, so callers
	/// must check it.
	/// </summary>
	public static CyteraMgr Inst
	{
		get { return cInst; }
	}
	
	public virtual bool IsInitBlocking
	{
		get { return false;}
	}
	
	public virtual void StoreData(string data)
	{
	}
	
	public virtual void RetrieveData(string data)
	{
	}
	
	public virtual void OnSetVolume(float v)
	{
	}
	
	public virtual void GetVolume()
	{
	}
	
	public virtual void GetRoundTrip()
	{
	}
	
	public virtual void MetagameEvent(string evt)
	{
	}
	
	public virtual void StartGame(int level, int score)
	{
	}
	
	public virtual void StartLevel(int level, int score)
	{
	}
	
	public virtual void EndLevel(int level, int score)
	{
	}
	
	public virtual void EndGame (int level, int score, bool isWinner)
	{
	}
	
	public virtual void Track(string s)
	{
	}
	
	public virtual void MainLobby()
	{
	}
	
	public virtual void LoadedAndReady()
	{
	}
	
	public virtual void PlayNow()
	{
	}
	
	public virtual void AlternateGameMode(int i)
	{
	}
	
	/// <summary>
	/// Reports Disconnected whatever the state field holds.
	/// </summary>
	public virtual State CurrentStateId
	{
		get { return State.Disconnected; }
	}
	
	public virtual bool InMainLobby
	{
		get { return false; }
	}
	
	public virtual bool IsConnected
	{
		get { return false; }
	}
	
	public virtual bool IsGuest
	{
		get { return true;}
	}
	
	public virtual bool HaveOpponent
	{
		get { return false; }
	}
	
	/// <summary>
	/// Returns null here, so callers must handle a missing state object.
	/// </summary>
	public virtual IState CurrentState
	{
		get { return null; }
	}
	
	public virtual bool HasMatch
	{
		get { return false; }
	}
	
	public virtual string RemoteName
	{
		get { return "Program"; }
	}
	
	public virtual string LocalName
	{
		get { return "User"; }
	}
	
	public virtual bool MultiPlayer
	{
		get { return false; }
	}
	
	private void OnEnable()
	{
		// With several enabled instances, Inst returns the one enabled last.
		cInst = this;
	}

	private void OnDisable()
	{
		// Clears Inst even when another instance is still enabled.
		cInst = null;
	}

	private void Start()
	{
		// Keeps the whole GameObject through scene loads; Unity applies this to root objects, so
		// the component should sit on one.
		GameObject.DontDestroyOnLoad(this.gameObject);
	}

	private void OnDestroy()
	{
	}

	public virtual void OnPause(bool isPaused)
	{
	}

	public virtual void OnVolume(float volume)
	{
	}
	
	public virtual void OnVolumeUpdate(float volume)
	{
	}
	
	public virtual void OnStoreData(string message)
	{
	}
	
	public virtual void OnRetrieveData(string error, string data)
	{
	}

	public virtual void SetGameVolume()
	{
	}
	
	/// <summary>
	/// The level defaults return -1 and the string members below return empty text; a UI built from
	/// them shows blank labels unless a subclass overrides them.
	/// </summary>
	public virtual int LEVEL_DEFAULT
	{
		get { return -1; }
	}
	
	public virtual int LEVEL_SCORE_DEFAULT
	{
		get { return -1; }
	}
	
	public virtual string GAME_MODE_DEFAULT
	{
		get { return string.Empty; }
	}
	
	public virtual string SCORE_TYPE_DEFAULT
	{
		get { return string.Empty; }
	}
	
	public virtual string GAME_MENU
	{
		get { return string.Empty; }
	}
	
	public virtual string GAME_MENU_HOW_TO_PLAY
	{
		get { return string.Empty; }
	}
	
	public virtual string GAME_MENU_QUIT
	{
		get { return string.Empty; }
	}
	
	public virtual string GAME_MENU_QUIT_NO
	{
		get { return string.Empty; }
	}
	
	public virtual string GAME_MENU_QUIT_YES
	{
		get { return string.Empty; }
	}
	
	public virtual string GAME_MENU_RESUME
	{
		get { return string.Empty; }
	}
	
	public virtual string GAME_MENU_SOUND
	{
		get { return string.Empty; }
	}
	
	public virtual string GAME_SOUND
	{
		get { return string.Empty; }
	}
	
	public virtual string GAME_OPTIONS_PLAY
	{
		get { return string.Empty; }
	}
	
	public virtual string PUBLIC_GAME_EXIT_TO_MAIN_MENU
	{
		get { return string.Empty; }
	}
	
	public virtual string PUBLIC_GAME_PLAY_AGAIN
	{
		get { return string.Empty; }
	}
	
	public virtual string MAIN_MENU_PLAY_NOW
	{
		get { return string.Empty; }
	}
	
	public virtual string MAIN_MENU_PRIVATE_GAME
	{
		get { return string.Empty; }
	}
	
	public virtual string MAIN_MENU_HOW_TO_PLAY
	{
		get { return string.Empty; }
	}
	
	public virtual string MAIN_MENU_PRACTICE
	{
		get { return string.Empty; }
	}
	
	public virtual string PUBLIC_LOBBY_BACK
	{
		get { return string.Empty; }
	}
	
	public virtual string DATA_SAVED_TO_SERVER
	{
		get { return string.Empty; }
	}
	
	public virtual string DATA_SAVED_IN_PLAYER_PREFS
	{
		get { return string.Empty; }
	}
	
	public virtual string DATA_SAVE_FAILED
	{
		get { return string.Empty; }
	}
	
	public virtual string DATA_RETRIEVED_FROM_SERVER
	{
		get { return string.Empty; }
	}
	
	public virtual string DATA_RETRIEVED_FROM_PLAYER_PREFS
	{
		get { return string.Empty; }
	}
	
	public virtual string DATA_RETRIVE_FAILED
	{
		get { return string.Empty; }
	}
}
