// Stand-in for the multiplayer platform: the CyteraMgr hub that joins the main lobby, goes to the
// public lobby on PlayNow, finds a remote opponent there and starts the match, plays it once both
// sides are loaded and leaves for the main lobby on MainLobby. No network: the remote side answers
// on plain timers; its name comes from MULTIPLAYER_REMOTE_NAME, the waits for the main lobby and
// for an opponent from MULTIPLAYER_CONNECT_SECONDS and MULTIPLAYER_MATCH_SECONDS.
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class MultiplayerPlatform : CyteraMgr
{
	public float connectSeconds = Setting("MULTIPLAYER_CONNECT_SECONDS", 1);
	public float matchSeconds = Setting("MULTIPLAYER_MATCH_SECONDS", 3);
	public string remoteName = Environment.GetEnvironmentVariable("MULTIPLAYER_REMOTE_NAME") ?? "Rival";

	const float JoinSeconds = 0.5f, RemoteLoadSeconds = 1;

	bool match;
	float at = -1; // realtime of the next step the platform takes on its own; -1: none pending

	static float Setting(string name, float fallback)
	{
		float v;
		return float.TryParse(Environment.GetEnvironmentVariable(name), System.Globalization.NumberStyles.Float,
			System.Globalization.CultureInfo.InvariantCulture, out v) ? v : fallback;
	}

	void Start()
	{
		DontDestroyOnLoad(gameObject);
		Set(State.Pending, connectSeconds);
	}

	void Set(State s, float after)
	{
		state = s;
		at = after < 0 ? -1 : Time.realtimeSinceStartup + after;
		Debug.Log("[multiplayer] " + s + (match ? " with " + remoteName : ""));
	}

	void Update()
	{
		if (at < 0 || Time.realtimeSinceStartup < at) return;
		at = -1;
		if (state == State.Pending) Set(State.InMainLobby, -1);
		else if (state == State.InMainLobby) Set(State.InPublicLobby, matchSeconds);
		else if (state == State.InPublicLobby && match) Set(State.InGame, -1);
		else if (state == State.InPublicLobby)
		{
			// The remote player: one of the customizable fighters in a palette colour.
			match = true;
			Debug.Log("[multiplayer] opponent found: " + remoteName);
			DDGame.Inst.StartMultiPlayerMatch(true, Random.value < 0.5f ? DDGame.Actor.Male : DDGame.Actor.Female,
				Random.Range(0, CustomizationMgr.Inst.palette.Length), false);
		}
	}

	public override void PlayNow()
	{
		if (state == State.InMainLobby) at = Time.realtimeSinceStartup + JoinSeconds;
	}

	public override void LoadedAndReady()
	{
		if (match) at = Time.realtimeSinceStartup + RemoteLoadSeconds;
	}

	public override void MainLobby()
	{
		match = false;
		if (state != State.Pending) Set(State.InMainLobby, -1);
	}

	public override State CurrentStateId { get { return state; } }
	public override bool InMainLobby { get { return state == State.InMainLobby; } }
	public override bool HasMatch { get { return match; } }
	public override string RemoteName { get { return match ? remoteName : String.Empty; } }
	public override bool MultiPlayer { get { return true; } }
}
