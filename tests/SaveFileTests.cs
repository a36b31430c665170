/*
 * Builds a Game directly in a fresh engine with its own data folder, checks new-player defaults,
 * and shows that setting Money writes the json file immediately. Parallel runs are disabled
 * because tests share static Engine state and Application.persistentDataPath.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SaveFileTests
{
	[Fact]
	public void NewPlayerStartsWithGt500AndMoneyIsSavedAndReadBack()
	{
		Engine.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "save-test-" + Path.GetRandomFileName());
		Game game = null;
		Engine.Build(() => game = new GameObject("Game").AddComponent<Game>());

		Assert.Equal(new[] { "GT500" }, game.PlayerData.UnnlockedCars);
		Assert.Equal(500, game.PlayerData.Money);

		game.PlayerData.Money = 1200;
		string saved = File.ReadAllText(Directory.GetFiles(Application.persistentDataPath, "*.json")[0]);
		Assert.Contains("\"_money\":1200", saved);

		string path = Application.persistentDataPath;
		// The folder is kept across Reset and set again, so the second Game reads the file the
		// first one wrote.
		Engine.Reset();
		Application.persistentDataPath = path;
		Engine.Build(() => game = new GameObject("Game").AddComponent<Game>());
		Assert.Equal(1200, game.PlayerData.Money);
	}
}
