/*
 * Runs game flow across scenes. It records the mode, which side the local player holds and which
 * actor stands on each side, tracks the single-player tournament level and score, and loads
 * matches. The Load and Start methods fill in sides, actors, opponent colour and level, then start
 * DoLoadMatch. DoLoadMatch retains the actor, sound and arena resources, waits until play can
 * begin, and loads the scene for the chosen transition. This class also builds and reads the save
 * JSON from the customization and achievement masks, and reports game start, game end and lobby
 * returns to CyteraMgr.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(ResourceMgr))]
public class DDGame : MonoBehaviour
{
	public enum Actor
	{
		Male,
		Female,
		Sentry,
		BlackGuard,
		Rinzler,
		CLU
	}

	public enum Mode
	{
		SinglePlayer,
		MultiPlayer
	}
	public enum Side
	{
		Forward,
		Reverse
	}
	public enum Transition
	{
		Intro,
		InBetween,
		None
	}
	public enum ReturnPoint
	{
		Mode,
		Lobby
	}

	public Mode mode;
	public Side localSide = Side.Reverse;
	public Actor forwardActor;
	public Actor reverseActor;

	public ConfirmUI confirmGUIPrefab;
	public AlertUI alertUIPrefab;
	public BufferingUI bufferingGUIPrefab;
	public GuiPopupFX guiPopup;
	public SingleButtonUI singleButtonGUIPrefab;

	static DDGame cInst;

	Dictionary<string, string> mAttribRegistry;

	bool mReadyToStartGame;
	bool mReadyToShowOpponent;
	int mOpponentColor;

	// single player team stats:
	int mTournamentScoreTally;
	int mLevel; // 0: Male, 1: Sentry, 2: BG, 3: Female, 4: Rinzler

	[HideInInspector]
	public int wins;
	[HideInInspector]
	public int loses;

	public static DDGame Inst
	{
		get
		{
			return cInst;
		}
	}
	public bool IsSinglePlayer
	{
		get
		{
			return mode == Mode.SinglePlayer;
		}
	}
	public bool IsMultiPlayer
	{
		get
		{
			return mode == Mode.MultiPlayer;
		}
	}
	/// <summary>
	/// The local actor is on the side localSide names; RemoteActor takes the other side.
	/// </summary>
	public Actor LocalActor
	{
		get
		{
			return localSide == Side.Reverse ? reverseActor : forwardActor;
		}
	}
	public Actor RemoteActor
	{
		get
		{
			return localSide == Side.Reverse ? forwardActor : reverseActor;
		}
	}
	public bool RemoteActorIsGladiator
	{
		get
		{
			return RemoteActor == Actor.Male || RemoteActor == Actor.Female;
		}
	}
	public Actor CustomizedActor
	{
		get
		{
			return CustomizationMgr.Inst.isBlackGuard ? Actor.BlackGuard : (CustomizationMgr.Inst.gender == CustomizationMgr.Gender.Female ? Actor.Female : Actor.Male);
		}
	}
	/// <summary>
	/// Steps through the tournament order from the forward-side opponent: Male, Sentry, BlackGuard,
	/// Female, Rinzler. Any other actor yields Male, which NextMatch treats as the end of the
	/// tournament.
	/// </summary>
	public Actor NextOpponent
	{
		get
		{
			switch (forwardActor)
			{
				case Actor.Male: return Actor.Sentry;
				case Actor.Sentry: return Actor.BlackGuard;
				case Actor.BlackGuard: return Actor.Female;
				case Actor.Female: return Actor.Rinzler;
				default:
					return Actor.Male;
			}
		}
	}
	public Dictionary<string, string> Attribs
	{
		get
		{
			return mAttribRegistry;
		}
	}
	/// <summary>
	/// The key tables are indexed by the actor's enum value, so their entries must stay in Actor
	/// order.
	/// </summary>
	public string KeyFor(Actor a)
	{
		return DDConstants.ResourceID.ActorFX[(int)a];
	}
	public string RemoteKey
	{
		get
		{
			return DDConstants.ResourceID.ActorFX[(int)RemoteActor];
		}
	}
	public AssetResource AssetsFor(Actor a)
	{
		return ResourceMgr.Inst.Find<AssetResource>(DDConstants.ResourceID.ActorFX[(int)a]);
	}
	public AssetResource SoundsAssetsFor(Actor a)
	{
		string actorSFXKey = DDConstants.ResourceID.ActorSFX[(int)a];
		if (actorSFXKey.Length > 0)
		{
			return ResourceMgr.Inst.Find<AssetResource> (actorSFXKey);
		}
		return null;
	}
	public AssetResource PickRandomSoundAsset()
	{
		// Random.Range with ints excludes the upper bound, so with six entries this picks 1 to 4,
		// skipping the empty first and last sound keys.
		int randomIndex = Random.Range (1, DDConstants.ResourceID.ActorSFX.Length - 1);
		return ResourceMgr.Inst.Find<AssetResource> (DDConstants.ResourceID.ActorSFX[randomIndex]);
	}
	public Color OpponentColor
	{
		get
		{
			return CustomizationMgr.Inst.palette[mOpponentColor];
		}
	}

	public bool ReadyToShowOpponent
	{
		get
		{
			// The flag is set partway through DoLoadMatch and cleared when the scene loads, but it
			// is reported only in multiplayer.
			return IsMultiPlayer && mReadyToShowOpponent;
		}
	}

	public string ToJson
	{
		get
		{
			Hashtable packing = new Hashtable();
			packing["v"] = 1;
			// Each mask is stored under its manager's JsonKey.
			packing[CustomizationMgr.JsonKey] = CustomizationMgr.Inst.ToMask;
			packing[AchievementMgr.JsonKey] = AchievementMgr.Inst.ToMask;
			return JSON.JsonEncode (packing);
		}
	}
	public int TotalWins
	{
		get
		{
			return wins;
		}
	}
	public int TotalLosses
	{
		get
		{
			return loses;
		}
	}
	public int TotalScore
	{
		get
		{
			return mTournamentScoreTally;
		}
	}
	public int Level
	{
		get
		{
			return mLevel;
		}
	}

	public Coroutine StartSinglePlayerMatch(Actor opponent, Transition t)
	{
		// The load starts before StartGame is reported, so Level and TotalScore already reflect
		// the new opponent. For example, facing Sentry reports level 1 with the tally reset to 0.
		Coroutine ret = LoadSinglePlayerMatch (opponent, t);
		CyteraMgr.Inst.StartGame (Level, TotalScore);
		return ret;
	}
	public Coroutine StartMultiPlayerMatch(bool localHost, Actor opponent, int opponentColor, bool simpleControls)
	{
		Coroutine ret = LoadMultiPlayerMatch (localHost, opponent, opponentColor, simpleControls);
		CyteraMgr.Inst.StartGame (Level, TotalScore);
		return ret;
	}

	public Coroutine LoadSinglePlayerMatch(Actor opponent, Transition t)
	{
		// CLU is replaced by Rinzler as a single-player opponent.
		if (opponent == Actor.CLU)
			opponent = Actor.Rinzler;

		mode = Mode.SinglePlayer;

		// to keep forward sync with multiplayer actor order
		localSide = Side.Reverse;
		forwardActor = opponent;
		reverseActor = CustomizedActor;
		mOpponentColor = Random.Range (0, CustomizationMgr.Inst.palette.Length);
		// When the roll matches the player's own glow colour, it steps to the next palette entry,
		// wrapping around.
		mOpponentColor = (mOpponentColor == CustomizationMgr.Inst.glowColor) ? (mOpponentColor + 1) % CustomizationMgr.Inst.palette.Length : mOpponentColor;

		switch (opponent)
		{
			case Actor.Male:	mLevel = 0;	break;
			case Actor.Sentry:	mLevel = 1; mTournamentScoreTally = 0;	break; // Reset first (1st) battle score
			case Actor.BlackGuard:	mLevel = 2;		break;
			case Actor.Female:	mLevel = 3;	break;
			case Actor.Rinzler:	mLevel = 4;	break;
		}

		return StartCoroutine (DoLoadMatch (t));
	}
	public void ReadyToPlay()
	{
		mReadyToStartGame = true;
	}
	public Coroutine LoadMultiPlayerMatch(bool localHost, Actor opponent, int opponentColor, bool simpleControls)
	{
		// This can only force Simple; it never switches back to Expert.
		if (simpleControls)
			CustomizationMgr.Inst.controls = CustomizationMgr.ControlMode.Simple;

		mode = Mode.MultiPlayer;
		localSide = localHost ? Side.Reverse : Side.Forward;
		mTournamentScoreTally = 0;
		if (localHost)
		{
			localSide = Side.Reverse;
			forwardActor = opponent;
			reverseActor = CustomizedActor;
		}
		else
		{
			localSide = Side.Forward;
			forwardActor = CustomizedActor;
			reverseActor = opponent;
		}
		// Uses the same clash rule as single player: with 8 colours, an own colour of 3 and a
		// remote colour of 3, the opponent gets 4.
		mOpponentColor = (opponentColor == CustomizationMgr.Inst.glowColor) ? (opponentColor + 1) % CustomizationMgr.Inst.palette.Length : opponentColor;
		mLevel = 0;
		return StartCoroutine (DoLoadMatch (Transition.None));
	}
	public void RestartMatch()
	{
		// Reports the current game as ended without a win, then starts a new report with the same
		// level and score, and loads the scene directly rather than through DoLoadMatch.
		CyteraMgr.Inst.EndGame (Level, TotalScore, false);
		CyteraMgr.Inst.StartGame (Level, TotalScore);
		mReadyToStartGame = true;
		Application.LoadLevel ("DiscTrampoline");
	}
	public Coroutine NextMatch()
	{
		// After Rinzler, NextOpponent is Male, so the tournament ends with the outro and no
		// coroutine is returned.
		if (NextOpponent == Actor.Male)
		{
			Application.LoadLevel("CutScene-Outro");
			return null;
		}
		else
		{
			mReadyToStartGame = true;
			return LoadSinglePlayerMatch(NextOpponent, Transition.InBetween);
		}
	}
	public void ReturnToMainMenu(ReturnPoint p)
	{
		CyteraMgr.Inst.EndGame (Level, TotalScore, MatchMgr.Inst.IsWinner);
		CyteraMgr.Inst.MainLobby ();
		// Requires the registry created in OnResourcesReady.
		mAttribRegistry["MainMenuState"] = p == ReturnPoint.Mode ? "mode" : "otherUser";
		Application.LoadLevel ("DiscMainMenu");
	}

	public void Save()
	{
		CyteraMgr.Inst.StoreData (ToJson);
	}

	public void FromJson(string data)
	{
		// JSON numbers come back as double, so each mask is unboxed as double and then converted
		// to int.
		Hashtable unpacking = (Hashtable)JSON.JsonDecode (data);
		double custMask = (double)unpacking[CustomizationMgr.JsonKey];
		CustomizationMgr.Inst.FromMask (System.Convert.ToInt32 (custMask));
		double achieveMask = (double)unpacking[AchievementMgr.JsonKey];
		AchievementMgr.Inst.FromMask (System.Convert.ToInt32 (achieveMask));
	}

	public void TallyScore()
	{
		// Adds the local gladiator's match score. The tally is reset by a single-player load
		// against Sentry and by every multiplayer load.
		mTournamentScoreTally += MatchMgr.Inst.Local.gladiator.Score;
	}

	void OnEnable()
	{
		cInst = this;

		// Both the component and its GameObject survive scene loads, so this one instance carries
		// state between menu, cutscene and arena scenes.
		MonoBehaviour.DontDestroyOnLoad (this);
		MonoBehaviour.DontDestroyOnLoad (this.gameObject);
	}

	void OnResourcesReady()
	{
		mAttribRegistry = new Dictionary<string, string>();
	}

	IEnumerator DoLoadMatch(Transition t)
	{
		// Each actor asset is retained only if it is not yet loaded; the coroutine then polls once
		// per frame until it is.
		AssetResource resource = AssetsFor(forwardActor);
		if (!resource.IsLoaded)
		{
			resource.Retain();
			while (!resource.IsLoaded)
			{
				yield return null;
			}
		}
		resource = AssetsFor(reverseActor);
		if (!resource.IsLoaded)
		{
			resource.Retain();
			while (!resource.IsLoaded)
			{
				yield return null;
			}
		}

		// Single player uses the opponent's own sounds, which are empty for Male and CLU (no
		// sounds, no music). Multiplayer picks a random sound set.
		if (IsSinglePlayer)
			resource = SoundsAssetsFor(RemoteActor);
		else
			resource = PickRandomSoundAsset();

		if (resource != null && !resource.IsLoaded)
		{
			resource.Retain();
			while (!resource.IsLoaded)
			{
				yield return null;
			}
		}

		mReadyToShowOpponent = true;
		float levelLoadStartTime = Time.realtimeSinceStartup;
		LevelResource lvl = ResourceMgr.Inst.Find<LevelResource> ("DiscArena");
		// A loaded arena is released before being retained again, and the coroutine then waits on
		// its pending load.
		if (lvl.IsLoaded)
		{
			lvl.Release ();
		}
		lvl.Retain ();
		yield return lvl.PendingLoad;

		if (IsSinglePlayer)
		{
			// Single player waits for mReadyToStartGame, which ReadyToPlay or NextMatch sets.
			while (!mReadyToStartGame)
			{
				yield return null;
			}
		}
		else
		{
			// Multiplayer drops the load if the session has returned to the main lobby. Otherwise
			// it waits at least 5 real seconds from the start of the arena load, reports ready,
			// and then waits for the InGame state, dropping out again on a return to the lobby.
			if (CyteraMgr.Inst.CurrentStateId == CyteraMgr.State.InMainLobby)
			{
				mReadyToStartGame = false;
				mReadyToShowOpponent = false;
				yield break;
			}
			while (Time.realtimeSinceStartup - levelLoadStartTime < 5f)
			{
				yield return null;
			}
			CyteraMgr.Inst.LoadedAndReady ();
			while (CyteraMgr.Inst.CurrentStateId != CyteraMgr.State.InGame)
			{
				yield return null;
				if (CyteraMgr.Inst.CurrentStateId == CyteraMgr.State.InMainLobby)
				{
					mReadyToStartGame = false;
					mReadyToShowOpponent = false;
					yield break;
				}
			}
		}

		// Both flags are cleared before the scene change, so the next load starts from false.
		mReadyToStartGame = false;
		mReadyToShowOpponent = false;
		// The music comes from the sound resource chosen above; with none, null is passed to the
		// jukebox.
		AudioClip music = resource != null ? (AudioClip)resource.Asset : null;

		if (IsMultiPlayer)
		{
			if (t == Transition.None)
				Application.LoadLevel ("DiscArena");
			else
				Application.LoadLevel ("CutScene-Intro-multiplayer");
		}
		else
		{
			switch (t)
			{
				case Transition.Intro: Application.LoadLevel ("CutScene-Intro"); break;
				case Transition.InBetween: Application.LoadLevel ("CutScene-Transition"); break;
				case Transition.None: Application.LoadLevel ("DiscArena"); break;
			}

			// not sent over the wire, so safe to just retain.
			if (forwardActor != Actor.Rinzler)
			{
				AssetsFor (NextOpponent).Retain ();
				SoundsAssetsFor (NextOpponent).Retain ();
			}
		}

		Jukebox.Inst.Play (music);
	}
}
