using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Boots the player's scenes in a fresh world with its own data folder, and types its commands.
static class Play
{
	public static string Boot(Action beforeStart = null)
	{
		string output = Host.Boot(Path.Combine(Path.GetTempPath(), "pc-test-" + Path.GetRandomFileName()), beforeStart);
		Assert.Empty(Engine.Exceptions);
		return output;
	}

	public static string Do(params string[] commands)
	{
		string output = string.Concat(commands.Select(Host.Execute));
		Assert.Empty(Engine.Exceptions);
		return output;
	}

	public static PlayerData Data { get { return Game.Instance.PlayerData; } }

	// The saved record, as the next start would read it.
	public static string SavedFile { get { return File.ReadAllText(Directory.GetFiles(Application.persistentDataPath, "*.json").Single()); } }

	public static string ToGame(int money = 500)
	{
		Boot();
		Data.Money = money;
		return Do("click Play", "click Select", "wait 6");
	}
}
