/*
 * Runs one match as a coroutine: it places the camera, builds both gladiators' models, waits a
 * frame, optionally plays an intro, then creates input, AI, score-keeping and networking objects
 * depending on single or multiplayer. It then waits until a derez names a winner, tears down the
 * controllers and HUD, adds a time-based bonus on a local win, plays the derez effect on the loser
 * and waits for ReadyForResultsUI before showing results. Static fields hold a saved camera pose
 * and opponent start position that DoMatch reads. Pause and Unpause keep a nesting count that
 * toggles the input objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MatchMgr : MonoBehaviour
{
	#region subclasses

	[System.Serializable]
	public class GladiatorObjects
	{
		public Gladiator		gladiator;
		public Transform	playDolly;
	}

	#endregion

	#region member data

	public GladiatorObjects	forward;
	public GladiatorObjects	reverse;

	public GameObject		introPrefab;

	public AnimationFX	hudUiPrefab;
	public AnimationFX	resultsUiPrefab;
	public AnimationFX	finalMatchPrefab;
	public AnimationFX	tournamentWonPrefab;

	public GameObject		simpleInputPrefab;
	public GameObject		expertInputPrefab;
	public GameObject		remoteInputPrefab;

	public GameObject		remoteDispatcherPrefab;
	public GameObject		localScoreKeeperPrefab;
	public GameObject		remoteScoreKeeperPrefab;
	public GameObject		remotePowerUpSpawnerPrefab;

	public GameObject		derezPrefab;
	public GameObject		hudListenerPrefab;

	public GameObject		remoteMgrPrefab;

	public float expectedDerezSeconds = 60;
	public float expectedDerezPointsMax = 1000000;

	// This keeps track of the singleton instance
	static MatchMgr cInst;

	// This maintains the touch mapping that preserves the
	// player's dolly's camera's point of view for return to play menus
	static Vector3 cCameraStartPosition = Vector3.zero;
	static Quaternion cCameraStartRotation = Quaternion.identity;

	// This is used to track dynamic placement of the opponent for minibosses
	// in tournament style play
	static Vector3 cOpponentStartPosition = Vector3.zero;

	ResourceContainer mContainer;
	AnimationFX mHud;
	List<GameObject> mControllers;
	List<GameObject> mInputs;

	Gladiator mWinner;
	Gladiator mLoser;

	PowerUpSpawner mSpawner;

	bool mIsPlaying;
	int mPausedCount;
	bool mReadyForResultsUi = false;
	bool mIsInCountdown = false;

	#endregion

	#region member functions

	public static MatchMgr Inst { get { return cInst; } }

	//return the forward/reverse object abstraction structure for local player
	public GladiatorObjects Local { get {

		// Without DDGame the local player is reverse and the remote is forward; with a Forward or
		// Reverse local side, Local and Remote pick opposite objects.
		return DDGame.Inst ? 
			(DDGame.Inst.localSide == DDGame.Side.Forward ? forward : reverse) : 
			reverse;
	} }
	
	//return the forward/reverse object abstraction structure for remote player
	public GladiatorObjects Remote { get {
		return DDGame.Inst ? 
			(DDGame.Inst.localSide == DDGame.Side.Reverse ? forward : reverse) : 
			forward;
	} }

	public Gladiator OpponentOf(Gladiator g) {
		// Any gladiator other than forward's, null included, maps to the forward gladiator.
		return g == forward.gladiator ? reverse.gladiator : forward.gladiator;
	}

	public Gladiator GetGladiator(DDGame.Side side) {
		return side == DDGame.Side.Forward ? forward.gladiator : reverse.gladiator;
	}

	/**
	 *	@brief This is the intro/countdown part of the gameplay cycle
	 */
	public bool IsInCountdown { get { return mIsInCountdown; } }

	/**
	 *	@brief This keeps track of if the tronship are flipping and all the match behavior should be
	 *	aborted in this case
	 */
	public bool IsPlaying { get { return mIsPlaying; } }

	public bool IsOver { get { return mWinner != null; } }

	public bool IsWinner { get { return mWinner == Local.gladiator; } }

	public int Accuracy { get {

		// Percentage of local throws that hit the remote, floored and clamped to 0..100; with no
		// throws it is 0. Example: 3 hits over 4 throws gives 75, and 5 hits over 4 throws clamps
		// to 100.
		return
			Local.gladiator.ThrowCount == 0 ?
			0 :
			Mathf.FloorToInt(Mathf.Clamp01((float) Remote.gladiator.TimesGotHit / (float) Local.gladiator.ThrowCount) * 100);
	}}

	public PowerUpSpawner Spawner { get { return mSpawner; } }

	public static void SaveCameraLocation() {
		Transform camTransform = Camera.main.transform;
		cCameraStartPosition = camTransform.position;
		cCameraStartRotation = camTransform.rotation;
	}

	public static void SaveOpponentStartLocation(Vector3 position) {
		cOpponentStartPosition = position;
		cOpponentStartPosition.y = 0;
	}

	public void OnGladiatorDerez(Gladiator g) {
		// Only the first derez decides the result; once mWinner is set, later calls do nothing.
		if (!mWinner) {
			mLoser = g;
			if (mLoser == forward.gladiator) {
				mWinner = reverse.gladiator;
				mLoser.BroadcastMessage("OnPlayerWonSFX", SendMessageOptions.DontRequireReceiver);				
			} else {
				mWinner = forward.gladiator;
				mWinner.BroadcastMessage("OnPlayerLostSFX", SendMessageOptions.DontRequireReceiver);				
			}
		
			// IsWinner reads the mWinner just assigned, so this must follow the assignment.
			AchievementMgr.Inst.CheckAchievements(Inst.IsWinner);

			if (AchievementMgr.Inst.WonTournament && DDGame.Inst.RemoteActor == DDGame.Actor.Rinzler)
				mWinner.BroadcastMessage("OnWinTournamentSFX", SendMessageOptions.DontRequireReceiver);
			else
				mWinner.BroadcastMessage("OnWinMatchSFX", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void EndGameplay() {
		// The list is nulled after its objects are destroyed, so a repeat call skips this loop.
		if (mControllers != null) {
			foreach (GameObject g in mControllers) { Destroy(g); }
			mControllers = null;
		}

		Remote.gladiator.StopRunning();
		Local.gladiator.StopRunning();

		Destroy(mHud.gameObject);
		mIsPlaying = false;
	}

	public void SetWinner(Gladiator winner) {
		// Routed through the derez path so the first-result-wins rule also holds here.
		OnGladiatorDerez(OpponentOf(winner));
	}

	public void ReadyForResultsUI() {
		mReadyForResultsUi = true;
	}

	public void Pause() {
		// Only the first of nested pauses deactivates the inputs; in multiplayer it also halts the
		// local gladiator.
		if (++mPausedCount == 1 && mInputs != null) {
			foreach (GameObject g in mInputs) { g.active = false; }
			if (DDGame.Inst.IsMultiPlayer) {
				Local.gladiator.StopRunning();
			}
		}
	}

	public void Unpause() {
		// The count never drops below zero, and inputs return only when the last pause is
		// released: Pause, Pause, Unpause leaves the match paused.
		if (mPausedCount > 0) {
			if (--mPausedCount == 0 && mInputs != null) {
				foreach (GameObject g in mInputs) { g.active = true; }
			}
		}
	}

	public bool IsPaused { get { return mPausedCount > 0; } }

	void OnEnable() {
		cInst = this;
	}

	void onDisable() {
		cInst = null;
	}

	void Start()
	{
		StartCoroutine("DoMatch");
	}

	IEnumerator DoMatch()
	{
		mSpawner = GetComponent<PowerUpSpawner>();

		// Without DDGame the camera is attached to the local dolly and the coroutine ends, so no
		// controllers, HUD or spawning are created.
		if (!DDGame.Inst) {
			Camera.main.transform.parent = Local.playDolly;
			Camera.main.transform.localPosition = Vector3.zero;
			Camera.main.transform.localRotation = Quaternion.identity;
			yield break;
		}
		Camera.main.transform.parent = null;
		Camera.main.transform.position = cCameraStartPosition;
		Camera.main.transform.rotation = cCameraStartRotation;

		CreateAndParent(DDGame.Inst.AssetsFor(DDGame.Inst.forwardActor).AssetAsGameObject, forward.gladiator.transform);
		CreateAndParent(DDGame.Inst.AssetsFor(DDGame.Inst.reverseActor).AssetAsGameObject, reverse.gladiator.transform);

		// A saved position with squared length at most 0.0001 counts as none; a used one is
		// cleared so it applies to a single match.
		if (DDGame.Inst.IsSinglePlayer && (cOpponentStartPosition.sqrMagnitude > 0.0001f)) {
			forward.gladiator.transform.position = cOpponentStartPosition;
			cOpponentStartPosition = Vector3.zero;
		}

		// Waits one frame so the freshly built rigs run their Start before being used.
		yield return null; //let one-time frame rigs and such all be processed after construction

		//if in simple mode for local player, lock them to only exist along the X-axis
		if (CustomizationMgr.Inst.controls == CustomizationMgr.ControlMode.Simple) {
			// Simple controls lock the local gladiator's Z; the remote is locked as well, except
			// in single player against Rinzler.
			Local.gladiator.LockZ();
			if ((DDGame.Inst.IsSinglePlayer && (DDGame.Inst.RemoteActor != DDGame.Actor.Rinzler)) || DDGame.Inst.IsMultiPlayer) {
				Remote.gladiator.LockZ();
			}
		}
				
		mIsInCountdown = introPrefab != null;
						
		mHud = Instantiate(hudUiPrefab) as AnimationFX;
		CreateAndParent(hudListenerPrefab, forward.gladiator.Root);
		CreateAndParent(hudListenerPrefab, reverse.gladiator.Root);
		
		if (introPrefab) {
			GameObject o = Instantiate(introPrefab) as GameObject;
			
			// The countdown lasts as long as the intro object exists, so the intro must destroy
			// itself for the match to continue.
			while (o) { yield return null; }
		}

		mIsInCountdown = false;

		mControllers = new List<GameObject>();
		mInputs = new List<GameObject>();

		GameObject localInput;
		//which input-spectrum forward/reverse nature is a super stretching exercise!!!
		if (CustomizationMgr.Inst.controls == CustomizationMgr.ControlMode.Simple) {
			localInput = CreateAndParent(simpleInputPrefab, Local.gladiator.Root);
		} else {
			localInput = CreateAndParent(expertInputPrefab, Local.gladiator.Root);
		}
		// Added to both lists: mControllers destroys it in EndGameplay, mInputs lets Pause disable
		// it.
		mControllers.Add(localInput);
		mInputs.Add (localInput);

		if (DDGame.Inst.IsSinglePlayer) {
			// The AI comes from the remote rig's prefab and is also listed as an input, so pausing
			// freezes the AI too.
			mControllers.Add(CreateAndParent(Remote.gladiator.Rig.aiPrefab.gameObject, Remote.gladiator.Root));
			mInputs.Add (mControllers[mControllers.Count - 1]);

			mControllers.Add(CreateAndParent(localScoreKeeperPrefab, forward.gladiator.Root));
			mControllers.Add(CreateAndParent(localScoreKeeperPrefab, reverse.gladiator.Root));
		} else {
			GameObject remoteMgr = Instantiate(remoteMgrPrefab) as GameObject;
			// The remote manager gets one frame before the dispatcher, remote input and score
			// keepers are created.
			yield return null;

			mControllers.Add(remoteMgr);
			mControllers.Add(CreateAndParent(remoteDispatcherPrefab, Local.gladiator.Root));
			mControllers.Add(CreateAndParent(remoteInputPrefab, Remote.gladiator.Root));
			mControllers.Add(CreateAndParent(remoteScoreKeeperPrefab, forward.gladiator.Root));
			mControllers.Add(CreateAndParent(remoteScoreKeeperPrefab, reverse.gladiator.Root));
			mControllers.Add(CreateAndParent(remotePowerUpSpawnerPrefab, transform));
			
			// Stops the local disc from colliding with the remote gladiator's collider.
			Physics.IgnoreCollision(Local.gladiator.OwnedDisc.collider, Remote.gladiator.collider);
		}

		AchievementMgr.Inst.AchievementWatch();

		CyteraMgr.Inst.StartLevel(DDGame.Inst.Level, DDGame.Inst.TotalScore);
		mIsPlaying = true;
		
		if (DDGame.Inst.IsSinglePlayer) {
			mSpawner.StartLocalSpawning();
		}
		
		// Polled every frame until OnGladiatorDerez or SetWinner assigns a winner.
		while (!IsOver) { yield return null; }
		
		if (DDGame.Inst.IsSinglePlayer) {
			mSpawner.StopLocalSpawning();
		}
		
		EndGameplay();

		if (IsWinner) {
			//add in reward baised on time of win

			float timeFactor = (expectedDerezSeconds - AchievementMgr.Inst.GameTime) / expectedDerezSeconds;
			float score = Mathf.Lerp(0, expectedDerezPointsMax, Gauss.NormalizedLogisticCurve(timeFactor));
			
			// The bonus is truncated to an integer before being added.
			Local.gladiator.AddScore((int) score);
			DDGame.Inst.TallyScore();
			
			CyteraMgr.Inst.EndLevel(DDGame.Inst.Level, DDGame.Inst.TotalScore);

		}

		CreateAndParent(derezPrefab, mLoser.Root);

		// Results wait until ReadyForResultsUI is called.
		while (!mReadyForResultsUi) { yield return null; }

		Instantiate(resultsUiPrefab);
	}

	public GameObject CreateAndParent(GameObject prefab, Transform parent) {
		// Spawning at the parent's pose and then parenting leaves the new object with no offset
		// from its parent.
		GameObject o = Instantiate(prefab, parent.position, parent.rotation) as GameObject;
		o.transform.parent = parent;
		return o;
	}

	#endregion
}
