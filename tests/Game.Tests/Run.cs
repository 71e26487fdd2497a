using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide player: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as examples/Play does and keeps what it printed.
public static class Run
{
	public static StringWriter Output;
	public static string PortalDir;

	public static void Start(params string[] args)
	{
		PortalDir = Path.Combine(Path.GetTempPath(), "portal-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(PortalDir);
		Environment.SetEnvironmentVariable("MINIGAME_PORTAL_DIR", PortalDir);
		Restart(args);
	}

	// A new run of the player on the same machine (the portal keeps what it stored).
	public static void Restart(params string[] args)
	{
		Output = new StringWriter();
		Console.SetOut(Output);
		Host.Log = Console.WriteLine;
		Play.Start(args);
	}

	public static void Do(params string[] lines)
	{
		foreach (string line in lines) Play.Do(line);
	}

	public static bool Saw(string text) { return Output.ToString().Contains(text); }
}
