// Stand-in for the portal toolkit: the entry object and services the game reaches by reflection.
// State lives in <MINIGAME_PORTAL_DIR or the game's data folder>/portal.json; every call prints "[portal] method args".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace MinigameAPI
{
	public class MinigameAPI
	{
		public DataStorageService dataStorageService;
		public GameService gameService;
		public LeaderboardService leaderboardService;
		public MetagameService metagameService;
		public TrackingService trackingService;
		public UserService userService;
		public ClientJSManager jsManager;

		internal PortalFile file = new PortalFile();
		internal string path, username, userId, assetPath;
		ArrayList callbacks;
		internal MonoBehaviour wrapper;

		public MinigameAPI()
		{
			dataStorageService = new DataStorageService { api = this };
			gameService = new GameService { api = this };
			leaderboardService = new LeaderboardService { api = this };
			metagameService = new MetagameService { api = this };
			trackingService = new TrackingService { api = this };
			userService = new UserService { api = this };
			jsManager = new ClientJSManager { api = this };
		}

		static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		internal static void Log(string line) { Console.WriteLine("[portal] " + line); }

		static string Setting(string name, string fallback)
		{
			string v = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(v) ? fallback : v;
		}

		// wrapper is the game's MinigameAPIWrapper, known here only as a MonoBehaviour.
		public void init(MonoBehaviour wrapper, string apiConfigUrl, string gameConfigUrl, ArrayList callbacksToRegister, MinigameAPIClasses.apiInitDelegate callback)
		{
			Log("init " + apiConfigUrl + " " + gameConfigUrl + " callbacks=" + (callbacksToRegister == null ? 0 : callbacksToRegister.Count));
			callbacks = callbacksToRegister;
			this.wrapper = wrapper;
			username = Setting("MINIGAME_USERNAME", "Player");
			userId = Setting("MINIGAME_USERID", "1");
			// The data folder: <data>/xml/minigameAPIConfig.xml -> <data>.
			string data = Path.GetDirectoryName(Path.GetDirectoryName((apiConfigUrl ?? "").Replace("file://", "")));
			if (string.IsNullOrEmpty(data))
				data = Directory.GetCurrentDirectory();
			path = Path.Combine(Setting("MINIGAME_PORTAL_DIR", data), "portal.json");
			assetPath = Setting("MINIGAME_ASSET_PATH", data);
			try
			{
				if (File.Exists(path))
					file = JsonSerializer.Deserialize<PortalFile>(File.ReadAllText(path), json) ?? new PortalFile();
			}
			catch (Exception e)
			{
				Log("init failed: " + path + ": " + e.Message);
				callback("Minigame api init failed");
				return;
			}
			callback("No error");
		}

		internal string Save()
		{
			try
			{
				File.WriteAllText(path, JsonSerializer.Serialize(file, json));
				return "No error";
			}
			catch (Exception e)
			{
				return e.Message;
			}
		}

		internal T Callback<T>() where T : Delegate
		{
			return callbacks == null ? null : callbacks.OfType<T>().FirstOrDefault();
		}

		internal void Record(string call, int level, int totalScore, int levelScore, string gameMode, string scoreType)
		{
			Log(call + " level=" + level + " totalScore=" + totalScore + " levelScore=" + levelScore + " gameMode=" + gameMode + " scoreType=" + scoreType);
			file.scores.Add(new Score { call = call, level = level, totalScore = totalScore, levelScore = levelScore, gameMode = gameMode, scoreType = scoreType, userId = userId, username = username, time = DateTime.UtcNow });
			Save();
		}
	}

	// portal.json
	class PortalFile
	{
		public string data;
		public float volume = 1;
		public List<Score> scores = new List<Score>();
		public List<Note> events = new List<Note>();
		public List<Note> tracking = new List<Note>();
	}

	class Score
	{
		public string call, gameMode, scoreType, userId, username;
		public int level, totalScore, levelScore;
		public DateTime time;
	}

	class Note
	{
		public string name, userId;
		public DateTime time;
	}

	public class DataStorageService
	{
		internal MinigameAPI api;

		public void storeData(string data, MinigameAPIClasses.storeDataDelegate callback)
		{
			MinigameAPI.Log("storeData " + data);
			api.file.data = data;
			callback(api.Save());
		}

		public void retrieveData(MinigameAPIClasses.retrieveDataDelegate callback)
		{
			MinigameAPI.Log("retrieveData -> " + (api.file.data ?? "(nothing stored)"));
			callback(api.file.data, api.file.data == null ? "No data stored" : "No error");
		}
	}

	public class GameService
	{
		internal MinigameAPI api;

		public void getAssetPath(MinigameAPIClasses.assetPathDelegate callback)
		{
			MinigameAPI.Log("getAssetPath -> " + api.assetPath);
			callback(api.assetPath);
		}

		// Answers through the volumeDelegate registered at init.
		public void getVolume()
		{
			MinigameAPI.Log("getVolume -> " + api.file.volume.ToString(CultureInfo.InvariantCulture));
			MinigameAPIClasses.volumeDelegate cb = api.Callback<MinigameAPIClasses.volumeDelegate>();
			if (cb != null)
				cb(api.file.volume);
		}

		public void notifySiteThatGameVolumeHasChanged(float volume)
		{
			MinigameAPI.Log("notifySiteThatGameVolumeHasChanged " + volume.ToString(CultureInfo.InvariantCulture));
			api.file.volume = volume;
			api.Save();
		}
	}

	public class UserService
	{
		internal MinigameAPI api;

		public void getUsername(MinigameAPIClasses.usernameDelegate usernameCallback)
		{
			MinigameAPI.Log("getUsername -> " + api.username);
			usernameCallback(api.username);
		}

		public void getUserId(MinigameAPIClasses.userIdDelegate userIdCallback)
		{
			MinigameAPI.Log("getUserId -> " + api.userId);
			userIdCallback(api.userId);
		}
	}

	public class MetagameService
	{
		internal MinigameAPI api;

		public void startGame(int level, int totalScore) { startGame(level, totalScore, 0, null, null); }
		public void startGame(int level, int totalScore, int levelScore) { startGame(level, totalScore, levelScore, null, null); }
		public void startGame(int level, int totalScore, int levelScore, string gameMode) { startGame(level, totalScore, levelScore, gameMode, null); }
		public void startGame(int level, int totalScore, int levelScore, string gameMode, string scoreType) { api.Record("startGame", level, totalScore, levelScore, gameMode, scoreType); }

		public void endGame(int level, int totalScore) { endGame(level, totalScore, 0, null, null); }
		public void endGame(int level, int totalScore, int levelScore) { endGame(level, totalScore, levelScore, null, null); }
		public void endGame(int level, int totalScore, int levelScore, string gameMode) { endGame(level, totalScore, levelScore, gameMode, null); }
		public void endGame(int level, int totalScore, int levelScore, string gameMode, string scoreType) { api.Record("endGame", level, totalScore, levelScore, gameMode, scoreType); }

		public void startLevel(int level, int totalScore) { startLevel(level, totalScore, 0, null, null); }
		public void startLevel(int level, int totalScore, int levelScore) { startLevel(level, totalScore, levelScore, null, null); }
		public void startLevel(int level, int totalScore, int levelScore, string gameMode) { startLevel(level, totalScore, levelScore, gameMode, null); }
		public void startLevel(int level, int totalScore, int levelScore, string gameMode, string scoreType) { api.Record("startLevel", level, totalScore, levelScore, gameMode, scoreType); }

		public void endLevel(int level, int totalScore) { endLevel(level, totalScore, 0, null, null); }
		public void endLevel(int level, int totalScore, int levelScore) { endLevel(level, totalScore, levelScore, null, null); }
		public void endLevel(int level, int totalScore, int levelScore, string gameMode) { endLevel(level, totalScore, levelScore, gameMode, null); }
		public void endLevel(int level, int totalScore, int levelScore, string gameMode, string scoreType) { api.Record("endLevel", level, totalScore, levelScore, gameMode, scoreType); }

		public void submitGameEvent(string pEvent)
		{
			MinigameAPI.Log("submitGameEvent " + pEvent);
			api.file.events.Add(new Note { name = pEvent, userId = api.userId, time = DateTime.UtcNow });
			api.Save();
		}
	}

	public class TrackingService
	{
		internal MinigameAPI api;

		public void track(MinigameAPIClasses.TrackEvent trackingEvent)
		{
			MinigameAPI.Log("track #" + (api.file.tracking.Count + 1));
			api.file.tracking.Add(new Note { name = "track", userId = api.userId, time = DateTime.UtcNow });
			api.Save();
		}
	}

	// The page's messages ("type|data"): pause|true, volume|0.5, destroy|, and
	// failedSiteLockCheck|width|height|text|redirectUrl|0xBackground|0xTextColor, passed to the wrapper.
	public class ClientJSManager
	{
		internal MinigameAPI api;

		public void receiveMessageFromBrain(string typedatas)
		{
			MinigameAPI.Log("receiveMessageFromBrain " + typedatas);
			int bar = typedatas.IndexOf('|');
			string type = bar < 0 ? typedatas : typedatas.Substring(0, bar);
			string data = bar < 0 ? "" : typedatas.Substring(bar + 1);
			if (type == "pause")
			{
				MinigameAPIClasses.pauseDelegate cb = api.Callback<MinigameAPIClasses.pauseDelegate>();
				if (cb != null)
					cb(data == "1" || data.ToLowerInvariant() == "true");
			}
			else if (type == "volume")
			{
				api.file.volume = float.Parse(data, CultureInfo.InvariantCulture);
				api.Save();
				MinigameAPIClasses.volumeDelegate cb = api.Callback<MinigameAPIClasses.volumeDelegate>();
				if (cb != null)
					cb(api.file.volume);
			}
			else if (type == "failedSiteLockCheck")
				api.wrapper.SendMessage("failedSiteLockCheck", data.Split('|'));
			else if (type == "destroy")
			{
				MinigameAPIClasses.destroyDelegate cb = api.Callback<MinigameAPIClasses.destroyDelegate>();
				if (cb != null)
					cb();
			}
		}
	}
}
