// The host's entry: `dotnet run --project host`, then one command a line on standard input (README).
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		var host = new GameHost();
		Console.Write(host.Run("show"));
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			Console.Write(host.Run(line));
		}
		host.Stop();
		return 0;
	}
}
