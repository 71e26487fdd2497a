// Starts the game on the engine stand-in and feeds it the input lines read from standard input.
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		Play.Start(args);
		Play.Frames(1);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			Play.Do(line);
		}
		return 0;
	}
}
