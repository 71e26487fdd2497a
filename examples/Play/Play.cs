// The engine's part for a run of the game: lays out the placeholder scenes and prefabs, loads the
// boot scene, ticks frames at a fixed step and passes the user's input to the engine stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Play
{
	public const string Bundle = "common.assetBundle";

	// What the published game holds: assets and levels by bundle, and the scene builders.
	static readonly Dictionary<string, Dictionary<string, Object>> bundles = new Dictionary<string, Dictionary<string, Object>>();
	static readonly Dictionary<string, List<string>> bundleLevels = new Dictionary<string, List<string>>();

	public static string[] Args = new string[0];

	public static bool Has(string flag) { return Args.Contains(flag); }

	public static string Option(string name, string fallback)
	{
		string found = Args.FirstOrDefault(a => a.StartsWith("--" + name + "="));
		return found != null ? found.Substring(name.Length + 3) : fallback;
	}

	// An asset of the published game, loaded through its bundle (player) or the publish data (editor).
	public static T Asset<T>(T asset, string name, string bundle = Bundle) where T : Object
	{
		asset.name = name;
		if (!bundles.ContainsKey(bundle)) bundles[bundle] = new Dictionary<string, Object>();
		bundles[bundle][name] = asset;
		return asset;
	}

	// A level: built by the host when the game loads it; streamed from its bundle in the player.
	public static void Level(string name, Action build, string bundle = Bundle)
	{
		Host.RegisterScene(name, build);
		if (bundle == null) return;
		if (!bundleLevels.ContainsKey(bundle)) bundleLevels[bundle] = new List<string>();
		bundleLevels[bundle].Add(name);
	}

	public static void Start(params string[] args)
	{
		Args = args;
		Host.Reset();
		bundles.Clear();
		bundleLevels.Clear();
		Host.IsEditor = Has("--editor");
		Host.DataPath = Path.Combine(AppContext.BaseDirectory, "Data");
		Scenes.Register();
		foreach (var b in bundles)
			Host.RegisterBundle(Host.DataPath + "/" + b.Key, Host.NewBundle(b.Value));
		Host.LoadScene("Boot");
	}

	// The resource lists the published game ships with (ResourceMgr reads one or the other).
	public static ResourceMgr.DependencyGraph DependencyGraph()
	{
		var graph = new ResourceMgr.DependencyGraph { bundles = new List<ResourceMgr.DependencyGraph.Bundle>() };
		foreach (string name in bundles.Keys.Union(bundleLevels.Keys))
			graph.bundles.Add(new ResourceMgr.DependencyGraph.Bundle {
				path = name,
				priority = ThreadPriority.Normal,
				assets = bundles.ContainsKey(name) ? bundles[name].Keys.ToList() : new List<string>(),
				levels = bundleLevels.ContainsKey(name) ? bundleLevels[name] : new List<string>() });
		return graph;
	}

	public static PublishData PublishData()
	{
		return new PublishData {
			bundles = bundles.Values.Select(b => new PublishData.Bundle { assets = b.Values.ToList() }).ToList(),
			streamedPlayers = new List<PublishData.Player> { new PublishData.Player {
				levels = bundleLevels.Values.SelectMany(l => l).Select(l => new PublishData.Level { scene = new Object { name = l } }).ToList() } } };
	}

	public static void Frames(int n) { for (; n > 0; n--) Host.Step(); }

	// The front-most shown screen that has a layer with this id.
	public static AnimationFX Screen(string layer)
	{
		return Object.FindObjectsOfType(typeof(AnimationFX)).Cast<AnimationFX>()
			.Where(a => !a.hide && a.data != null && a.data.FindLayer(layer) != null && a[layer].enabled)
			.OrderBy(a => a.depth).FirstOrDefault();
	}

	// Moves the mouse onto a button, presses and releases it, a frame apart.
	public static bool Click(string id)
	{
		AnimationFX fx = Screen(id);
		if (fx == null) { Host.Log("[play] no button " + id); return false; }
		Vector3 c = fx[id].ImageCenter;
		Host.MousePosition = new Vector3(c.x, UnityEngine.Screen.height - c.y, 0);
		Frames(1);
		Host.SetMouseButton(0, true);
		Frames(1);
		Host.SetMouseButton(0, false);
		Frames(1);
		return true;
	}

	static readonly Dictionary<string, KeyCode> keyNames = Enum.GetValues(typeof(KeyCode)).Cast<KeyCode>()
		.GroupBy(k => k.ToString().ToLowerInvariant()).ToDictionary(g => g.Key, g => g.First());

	// One line of input: see README.md for the commands.
	public static void Do(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return;
		string arg = w.Length > 1 ? w[1] : "";
		switch (w[0])
		{
			case "wait":
				if (arg.EndsWith("s")) Host.Run(float.Parse(arg.TrimEnd('s'), System.Globalization.CultureInfo.InvariantCulture));
				else Frames(arg.Length > 0 ? int.Parse(arg) : 1);
				break;
			case "mouse":
				Host.MousePosition = new Vector3(float.Parse(arg), float.Parse(w[2]), 0);
				Frames(1);
				break;
			case "down": Host.SetMouseButton(0, true); Frames(1); break;
			case "up": Host.SetMouseButton(0, false); Frames(1); break;
			case "click": Click(arg); break;
			case "type": Host.Type(line.Trim().Substring(5)); Frames(1); break;
			case "key": Host.SetKey(keyNames[arg.ToLowerInvariant()], true); Frames(1); Host.SetKey(keyNames[arg.ToLowerInvariant()], false); Frames(1); break;
			case "hold": Host.SetKey(keyNames[arg.ToLowerInvariant()], true); Frames(1); break;
			case "release": Host.SetKey(keyNames[arg.ToLowerInvariant()], false); Frames(1); break;
			case "send":
				GameObject target = Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().FirstOrDefault(g => g.name == arg);
				string[] m = w.Length > 2 ? w[2].Split(new[] { ' ' }, 2) : new[] { "" };
				if (target == null) Host.Log("[play] no object " + arg);
				else if (m.Length > 1) target.SendMessage(m[0], m[1]);
				else target.SendMessage(m[0]);
				Frames(1);
				break;
			case "screen": ShowScreen(); break;
			default: Host.Log("[play] unknown command: " + line); break;
		}
	}

	// What a player would see: the level and each shown screen with its buttons and texts.
	public static void ShowScreen()
	{
		Host.Log("[screen] level " + Application.loadedLevelName);
		foreach (AnimationFX fx in Object.FindObjectsOfType(typeof(AnimationFX)).Cast<AnimationFX>().OrderBy(a => a.depth))
		{
			if (fx.hide || fx.data == null) continue;
			var parts = fx.data.layers.Where(l => l.enabled && (l.isButton || l.HasText))
				.Select(l => l.isButton ? "[" + l.id + "]" : l.id + "=\"" + l.Text.Trim() + "\"");
			Host.Log("[screen] " + fx.name + ": " + string.Join(" ", parts));
		}
	}
}
