// The start: `dotnet run --project player [DATA_DIR]`, then one typed command a line.
using System;
using System.IO;

public static class Program
{
	public static void Main(string[] args)
	{
		string dataPath = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".police-city");
		Console.Write(Host.Boot(dataPath));
		string line;
		// The game's own Application.Quit (the quit prompt's YES) ends the player, as the host would.
		while (!UnityEngine.Application.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
			Console.Write(Host.Execute(line));
	}
}
