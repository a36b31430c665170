/*
 * Drives the menu and garage scene from a fresh boot with the Play helpers, covering the menu
 * buttons, settings, browsing and buying cars, selecting a car into the game, and the quit prompt.
 * Each check reads the returned screen text, the saved JSON, or engine state such as volume,
 * quality level and the active scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LobbyTests
{
	[Fact]
	public void StartShowsMenuAndSavesTheNewRecord()
	{
		// Boot returns the first screen, and the first launch already writes a record with only
		// GT500 unlocked. The field name is spelled as the save spells it.
		string screen = Play.Boot();
		Assert.Contains("[Play]", screen);
		Assert.Contains("[Settings]", screen);
		Assert.Contains("\"_unnlockedCars\":[\"GT500\"]", Play.SavedFile);
		Assert.Equal("MenuAndGarage", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void MenuOpensGarageSettingsAndRating()
	{
		Play.Boot();
		Assert.Contains("[Select]", Play.Do("click Play", "screen"));
		Assert.Contains("[Play]", Play.Do("click Back", "screen"));
		Assert.Contains("(x) Sounds", Play.Do("click Settings", "screen"));
		Play.Do("click Back", "click Rate");
		// Rate opens a store page whose address ends with the app's own identifier.
		Assert.Contains(Application.OpenedUrls, u => u.EndsWith("details?id=" + Application.identifier));
	}

	[Fact]
	public void SettingsMuteAndApplyTheChosenQuality()
	{
		Play.Boot();
		Play.Do("click Settings", "toggle Sounds");
		// Turning sounds off zeroes the global listener volume and saves the flag.
		Assert.Equal(0, AudioListener.volume);
		Assert.Contains("\"_isSoundsOn\":false", Play.SavedFile);

		string screen = Play.Do("toggle Low", "wait 1", "screen");
		Assert.Equal(GraphicsQuality.LOW, Play.Data.GraphicsQuality);
		// Low quality maps to engine quality level 1, and the menu is still up after the
		// one-second wait.
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Assert.Contains("[Play]", screen);
	}

	[Fact]
	public void GarageBrowsesCarsWithWrapAndLocksUnboughtOnes()
	{
		Play.Boot();
		string next = Play.Do("click Play", "click Next", "screen");
		Assert.Contains("[Select] SELECT (disabled)", next);
		Assert.Contains("[Buy]", next);
		// Starting from the second car, two Previous clicks wrap past the first car to the last
		// one.
		string last = Play.Do("click Previous", "click Previous", "screen");
		Assert.Contains("Speed: 75%", last);
		Assert.Contains("Price: ", last);
		// Next wraps from the last car back to the first, owned car. The line break after SELECT
		// proves there is no disabled suffix.
		Assert.Contains("[Select] SELECT\n", Play.Do("click Next", "screen"));
	}

	[Fact]
	public void BuyingTakesTheMoneyOrOpensTheShopWhenShort()
	{
		Play.Boot();
		Play.Do("click Play", "click Next", "click Buy", "wait 1");
		// Buying the second car with the starting money leaves the money at zero and saves the car
		// as unlocked.
		Assert.Equal(0, Play.Data.Money);
		Assert.Contains("Patroller", Play.SavedFile);
		Assert.Contains("[Select] SELECT\n", Play.Do("screen"));

		// With no money left, buying the third car opens the money shop, shown by its BuyMoney1
		// button, and saves nothing.
		string shop = Play.Do("click Next", "click Buy", "screen");
		Assert.Contains("[BuyMoney1]", shop);
		Assert.DoesNotContain("Pursuer", Play.SavedFile);
	}

	[Fact]
	public void SelectingACarLoadsTheGameWithThatCar()
	{
		Play.Boot();
		// The money is set so the purchase succeeds before Select loads the game with that car at
		// index 1.
		Play.Data.Money = 600;
		Play.Do("click Play", "click Next", "click Buy", "click Select", "wait 6");
		Assert.Equal("Game", SceneManager.GetActiveScene().name);
		Assert.Equal("Patroller", Host.Car.GetComponent<Car>().Name);
		Assert.Equal(1, Play.Data.SelectedCarIndex);
	}

	[Fact]
	public void BackKeyOpensTheQuitPromptWhichCanCloseOrQuit()
	{
		Play.Boot();
		Assert.Contains("[QuitYes]", Play.Do("key Escape", "screen"));
		Assert.DoesNotContain("[QuitYes]", Play.Do("click QuitNo", "screen"));
		Play.Do("key Escape", "click QuitYes");
		Assert.True(Application.QuitRequested);
	}
}
