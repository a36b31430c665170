/*
 * Drives the game scene through the Play helpers and checks the screen text, the saved JSON and
 * live scene objects. Play.Boot or Play.ToGame starts a fresh run, Play.Do runs timed commands and
 * returns the screen when asked, and Play.Data and Play.SavedFile expose the player record in
 * memory and on disk. Obj and AtAStart search live Transforms by name, inactive ones included, so
 * they see whatever the last scene load created. ToOffer rewrites the mission table at boot so
 * that the first offer is of a known kind.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The game scene around the missions: dashboard, fuel, collectibles, notices, pause, map, siren,
// water, people, city sides, traffic, crowds, screenshot, landscape, popups and ranks.
public class GameWorldTests
{
	/// <summary>
	/// Takes the first live Transform with exactly this name, active or not, so a test can assert
	/// activeSelf on an object that has been switched off. First throws if no object has the name.
	/// </summary>
	static GameObject Obj(string name) { return Engine.LiveObjects<Transform>().First(t => t.name == name).gameObject; }

	static bool AtAStart(Vector3 p)
	{
		// Compares only x and z with spawn points named Start followed by digits, so the car's
		// height after a respawn doesn't matter. The equality is exact, so the car must be placed
		// right on the point.
		return Engine.LiveObjects<Transform>().Any(t => Regex.IsMatch(t.name, @"^Start\d+$") && t.position.x == p.x && t.position.z == p.z);
	}

	// Every offer is a copy of mission `kind`; plays up to the first offer.
	static void ToOffer(int kind)
	{
		// The table is filled inside the boot callback, so the game reads the changed missions
		// when the scene starts.
		Play.Boot(() => { for (int i = 0; i < 12; i++) GameScene.Missions[i] = GameScene.DefaultMissions()[kind]; });
		// The six-second wait covers loading the game scene, and the further 21 seconds let the
		// first offer come up, since callers click Accept straight after this.
		Play.Do("click Play", "click Select", "wait 6", "wait 21");
	}

	[Fact]
	public void DashboardShowsSpeedKeepsTruncatedMaxSpeedAndAddsDistanceEveryFewSeconds()
	{
		Play.Boot(() => { var d = new PlayerData(); d.AddCar("GT500"); d.MaxSpeed = 40; d.TotalDistance = 45678; });
		var launch = GoogleAnalytics.Events.Single(e => e.action == "Player data at launch");
		// The launch event label joins its fields with no separator, so each value runs straight
		// into the next field name.
		Assert.Contains("Max speed : 40Total distance : 45678Missions", launch.label);

		// A speed of 87.9 km/h is shown and stored as 87: the fraction is cut, not rounded.
		Assert.Contains("Speed: 87km/h", Play.Do("click Play", "click Select", "wait 6", "drive 87.9", "wait 1", "screen"));
		Assert.Equal(87, Play.Data.MaxSpeed);
		Assert.Contains("\"_maxSpeed\":87", Play.SavedFile);

		Play.Do("drive 90", "wait 5");
		int before = Play.Data.TotalDistance;
		Play.Do("wait 5");
		// The baseline is read after the first five seconds, so exactly one batch is measured: 90
		// km/h is 25 m/s, and 5 s adds 125 m, which lies inside the window.
		Assert.InRange(Play.Data.TotalDistance - before, 100, 140);  // one 5 s batch at 25 m/s
		Assert.Contains("\"_totalDistance\":" + Play.Data.TotalDistance, Play.SavedFile);
	}

	[Fact]
	public void DrivingEmptiesTheTankAndRefuelGoFillsItUnlessFuelIsUnlimited()
	{
		Play.ToGame();
		Assert.True(Obj("Fuel").activeInHierarchy);
		// Counts banner loads with the positioned flag set. The out-of-fuel screen triggers one
		// load each time the tank runs dry.
		Func<int> refuelBanners = () => AdMob_Manager.Calls.Count(c => c == "LoadPositionedBanner(True)");
		int banners = refuelBanners();
		// 34 seconds at 100 km/h drains the 30-unit tank to zero before the screen is read.
		string empty = Play.Do("drive 100", "wait 34", "screen", "wait 2");
		Assert.Equal(banners + 1, refuelBanners());
		Assert.Contains("fuel 0.0/30", empty);
		Assert.Contains("RefuelFilling: Out of fuel. Filling up...", empty);
		Assert.Contains("RefuelMaxSpeed: Max Speed : 100km/h", empty);
		Assert.Contains("RefuelBonus: Bonus Found : 0/20", empty);
		Assert.Contains("RefuelDistance: Total Distance : 0.9km", empty);
		// The Go button stays hidden while the tank fills, so the test waits nine more seconds
		// before clicking it.
		Assert.DoesNotContain("[RefuelGo]", empty);
		string full = Play.Do("wait 9", "click RefuelGo", "drive 50", "wait 1", "screen");
		// After one second at 50 km/h the tank reads just under full, 29-point-something out of
		// 30.
		Assert.Contains("car: 50 km/h, fuel 29.", full);
		Assert.DoesNotContain("Refuel", full);
		Play.Do("drive 100", "wait 34");
		// A second empty tank loads a second banner.
		Assert.Equal(banners + 2, refuelBanners());

		Play.Boot();
		// The flag is set after boot but before the game scene loads, so the scene reads it at
		// start.
		Play.Data.IsUnlimitedFuel = true;
		// Past a full tank's range, and past the timed-out offer's mission end.
		Play.Do("click Play", "click Select", "wait 6", "drive 100", "wait 60");
		// With unlimited fuel the gauge is hidden and the tank stays at its capacity.
		Assert.False(Obj("Fuel").activeInHierarchy);
		Assert.Equal(Host.Car.fuelTankCapacity, Host.Car.fuelTank);
	}

	[Fact]
	public void CollectiblePaysAndStaysFoundAfterARestart()
	{
		Play.ToGame(0);
		// The first collectible pays $500 and records its id, 3, in the saved list.
		Assert.Contains("PopupText: You've found 1 out of 20 collectibles! | You got $500!", Play.Do("goto Bonus3", "screen"));
		Assert.Equal(500, Play.Data.Money);
		Assert.Contains("\"_gottenBonusIds\":[3]", Play.SavedFile);

		Play.Do("click PopupOk");
		// Booting again from the same persistent path reloads the saved record, as a fresh launch
		// would.
		Host.Boot(Application.persistentDataPath);
		// goto finds only active objects, so a bonus that was deactivated at load reports Nothing
		// called. Obj still finds it, inactive.
		Assert.Contains("Nothing called Bonus3\n", Play.Do("click Play", "click Select", "wait 6", "goto Bonus3"));
		Assert.False(Obj("Bonus3").activeSelf);
		Assert.True(Obj("Bonus4").activeSelf);
	}

	[Fact]
	public void GarageReminderComesOnceAfterTenMinutesAndNewCarNoticeOpensTheGarage()
	{
		Play.ToGame(100);
		// There is no reminder at 590 seconds and there is one by 690, so the ten-minute threshold
		// falls between the two.
		Assert.DoesNotContain("DialogText", Play.Do("wait 590", "screen"));
		Assert.Contains("DialogText: You haven't been in garage for a while. Do you want to go?", Play.Do("wait 100", "screen"));
		// Dismissing the reminder with the first button stops it from coming back during the next
		// 100 seconds.
		Assert.DoesNotContain("DialogText", Play.Do("click DialogFirst", "wait 100", "screen"));

		// Picking up Bonus0 raises the money enough for a car, and the notice opens once the bonus
		// popup is closed.
		Play.Do("goto Bonus0", "click PopupOk");
		string notice = Play.Do("screen");
		Assert.Contains("DialogText: You have enough money to buy new car", notice);
		Assert.Contains("[DialogSecond] Garage", notice);
		// The second dialog button loads the garage scene, and the six-second wait covers the
		// load.
		string garage = Play.Do("click DialogSecond", "wait 6", "screen");
		Assert.Equal("MenuAndGarage", SceneManager.GetActiveScene().name);
		Assert.Contains("[Select] SELECT", garage);
	}

	[Fact]
	public void HeldDialogsDueTogetherOpenOneAfterTheOther()
	{
		ToOffer(2);
		// Ten minutes of play, then a win that affords a new car: both dialogs wait for the result screen.
		Kit.Set(GameController.Instance, "_startTimeSeconds", Time.time - 600);
		Play.Do("click Accept", "click Go", "goto CarAccident", "click Continue");
		string first = Play.Do("screen");
		Assert.Contains("DialogText: You have enough money to buy new car", first);
		// Only one dialog is live at a time, and the reminder waits until the first dialog is
		// dismissed.
		Assert.Single(Engine.LiveObjects<DialogPopupView>());
		Assert.Contains("DialogText: You haven't been in garage for a while. Do you want to go?", Play.Do("click DialogFirst", "screen"));
		// After the second dismissal no dialog is left waiting.
		Assert.DoesNotContain("DialogText", Play.Do("click DialogFirst", "screen"));
	}

	[Fact]
	public void PauseMenuFreezesResumesRespawnsSetsControlModeAndLeaves()
	{
		Play.ToGame();
		Assert.Contains("[Resume] Resume", Play.Do("drive 50", "click Pause", "screen"));
		Vector3 at = Host.Car.transform.position;
		Play.Do("wait 1");
		// Pause sets timeScale to zero, so the car stays exactly where it was through a second of
		// waiting.
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(at, Host.Car.transform.position);
		Assert.DoesNotContain("[Resume]", Play.Do("click Resume", "wait 1", "screen"));
		Assert.Equal(1, Time.timeScale);
		Assert.NotEqual(at, Host.Car.transform.position);

		at = Host.Car.transform.position;
		Play.Do("click Pause", "click Respawn");
		// Respawn from the pause menu puts the car on one of the Start points.
		Assert.True(AtAStart(Host.Car.transform.position));
		Assert.NotEqual(at, Host.Car.transform.position);

		Play.Do("click Pause", "click Tilt");
		// Tilt sets mobile controller mode 2 at once.
		Assert.Equal(2, Engine.LiveObjects<RCC_MobileButtons>().Single().mobileController);
		Play.Do("click Wheel");
		Assert.Equal(ControlMode.WHEEL, Play.Data.ControlMode);
		// The wheel mode is saved as its enum value, 1.
		Assert.Contains("\"_controlMode\":1", Play.SavedFile);

		Assert.Contains("[Play] PLAY", Play.Do("click Menu", "wait 6", "screen"));
		Play.Do("click Play", "click Select", "wait 6");
		// After the game scene reloads, the saved wheel mode gives controller mode 1.
		Assert.Equal(1, Engine.LiveObjects<RCC_MobileButtons>().Single().mobileController);
		Assert.Contains("[Select] SELECT", Play.Do("click Pause", "click Garage", "wait 6", "screen"));
		Assert.Equal("MenuAndGarage", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void MiniMapOpensTheLargeMapAndMapButtonShowsItInAMission()
	{
		Play.ToGame();
		var large = Obj("LargeMap").GetComponent<RawImage>();
		Play.Do("click MiniMap");
		Assert.True(large.enabled);
		// Opening the large map widens the minimap camera to an orthographic size of 3000.
		Assert.Equal(3000, Obj("MiniMapCamera").GetComponent<Camera>().orthographicSize);
		Play.Do("click MiniMap");
		Assert.False(large.enabled);

		ToOffer(4);
		// During a mission the minimap is hidden, and the Map button shows it together with the
		// large map and hides it again.
		Assert.DoesNotContain("[MiniMap]", Play.Do("click Accept", "click Go", "screen"));
		Assert.Contains("[MiniMap]", Play.Do("click Map", "screen"));
		Assert.True(Obj("LargeMap").GetComponent<RawImage>().enabled);
		Assert.DoesNotContain("[MiniMap]", Play.Do("click Map", "screen"));
	}

	[Fact]
	public void SirenButtonTogglesTheSirenAndItsSound()
	{
		Play.ToGame();
		var sound = Obj("Sounds").GetComponent<AudioSource>();
		// Each click flips both the car's siren mode and the Sounds source, which plays the clip
		// named Siren.
		Play.Do("click Siren");
		Assert.Equal(RCC_PoliceSiren.SirenMode.On, Host.Car.GetComponent<RCC_PoliceSiren>().sirenMode);
		Assert.True(sound.isPlaying);
		Assert.Equal("Siren", sound.clip.name);
		Play.Do("click Siren");
		Assert.Equal(RCC_PoliceSiren.SirenMode.Off, Host.Car.GetComponent<RCC_PoliceSiren>().sirenMode);
		Assert.False(sound.isPlaying);
	}

	[Fact]
	public void WaterAndPeopleWarnAndRespawnAndCitySidesSetTheSide()
	{
		Play.ToGame();
		// The water warning is not up after 0.8 seconds but is up after 1.1, so falling in takes
		// about a second to register.
		Assert.DoesNotContain("PopupText", Play.Do("goto Water", "wait 0.8", "screen"));
		Assert.Contains("PopupText: Don't fall in the water!", Play.Do("wait 0.3", "screen"));
		Play.Do("click PopupOk");
		// Closing the warning puts the car back on a Start point.
		Assert.True(AtAStart(Host.Car.transform.position));

		Assert.Contains("PopupText: Police are supposed to protect civilians and uphold the law. Do not drive recklessly.",
			Play.Do("goto Start0", "wait 3.5", "goto Person", "screen"));
		Play.Do("click PopupOk");
		Assert.True(AtAStart(Host.Car.transform.position));

		var player = GameController.Instance.PlayerController;
		// Going to RightCity clears the left-side flag.
		Play.Do("goto RightCity");
		Assert.False(player.IsInCityLeftSide);
		// A move across the city, as an escort or a checkpoint course makes, takes the side it lands on.
		player.GoToPositionAndLookAtTarget(Obj("Start0").transform.position, Obj("CityCentre").transform);
		Assert.True(player.IsInCityLeftSide);
		Play.Do("goto LeftCity");
		Assert.True(player.IsInCityLeftSide);
	}

	[Fact]
	public void TrafficFillsToTheQualityCountAndComesBackAfterAnEscort()
	{
		ToOffer(1);
		// Default quality gives 150 traffic cars. Low and Medium, chosen in settings and applied
		// on the next scene load, give 50 and 75.
		Assert.Equal(150, TrafficLaneManager.Instance.TotalAIVehicles);
		Play.Do("click Pause", "click Menu", "wait 6", "click Settings", "toggle Low", "wait 1", "click Play", "click Select", "wait 6");
		Assert.Equal(50, TrafficLaneManager.Instance.TotalAIVehicles);
		Play.Do("click Pause", "click Menu", "wait 6", "click Settings", "toggle Medium", "wait 1", "click Play", "click Select", "wait 6");
		Assert.Equal(75, TrafficLaneManager.Instance.TotalAIVehicles);

		Play.Do("wait 21", "click Accept", "click Go");
		// Starting an escort clears all traffic, and respawning out of the mission refills it to
		// the Medium count.
		Assert.Equal(0, TrafficLaneManager.Instance.TotalAIVehicles);
		Play.Do("click Pause", "click Respawn", "wait 1");
		Assert.Equal(75, TrafficLaneManager.Instance.TotalAIVehicles);
	}

	[Fact]
	public void CrowdsShowNearTheCarButNotInMissionsNorOnLowQuality()
	{
		ToOffer(4);
		Play.Do("goto Start0", "wait 3.5");
		// Only the crowd near the car is shown, and Crowd1 stays off.
		Assert.True(Obj("Crowd0").activeSelf);
		Assert.False(Obj("Crowd1").activeSelf);
		Play.Do("click Accept", "click Go", "wait 4");
		// A running mission hides crowds even next to the car.
		Assert.False(Obj("Crowd0").activeSelf);

		Play.Boot();
		// On Low quality the crowd stays off at the same spot.
		Play.Data.GraphicsQuality = GraphicsQuality.LOW;
		Play.Do("click Play", "click Select", "wait 6", "goto Start0", "wait 4");
		Assert.False(Obj("Crowd0").activeSelf);
	}

	[Fact]
	public void KeyKWritesAPngOfTheShotSize()
	{
		Play.ToGame();
		// The log line names the file, and the pattern pins the folder, the 2550 by 3300 size in
		// the name and the png extension.
		string file = Regex.Match(Play.Do("key K"), "Took screenshot to: (" + Regex.Escape(Application.persistentDataPath) + "/screen_2550x3300_.*\\.png)").Groups[1].Value;
		Assert.NotEmpty(file);
		try
		{
			// The header and the size fields are read straight from the file's bytes. The finally
			// block deletes the file even when an assertion throws.
			byte[] png = File.ReadAllBytes(file);
			Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png.Take(8));
			Assert.Equal(new byte[] { 0, 0, 9, 246, 0, 0, 12, 228 }, png.Skip(16).Take(8));  // 2550 x 3300
		}
		finally { File.Delete(file); }
	}

	[Fact]
	public void LandscapeSwitchesTurnOffTheirTreeGroups()
	{
		Play.ToGame();
		var landscape = Engine.LiveObjects<LandscapeController>().Single();
		// Each call switches off only its own group: bushes leave the oaks on, and oaks take the
		// small oaks with them but leave the palms on.
		landscape.DisableBushes();
		Assert.False(Obj("Bush2").activeSelf);
		Assert.True(Obj("Oak0").activeSelf);
		landscape.DisableOaks();
		Assert.False(Obj("Oak0").activeSelf);
		Assert.False(Obj("SmallOak1").activeSelf);
		Assert.True(Obj("Palm0").activeSelf);
		landscape.DisablePalms();
		Assert.False(Obj("Palm0").activeSelf);
	}

	[Fact]
	public void ResumeWaitsUntilNoPopupPauseOrMissionScreenIsOpen()
	{
		ToOffer(4);
		Play.Data.Money = 0;
		Play.Do("goto Bonus0");
		// Picking up a bonus opens a popup that pauses the game.
		Assert.Equal(0, Time.timeScale);
		// Resume from the pause menu keeps time stopped while the popup is still open.
		Assert.Contains("PopupText", Play.Do("click Pause", "click Resume", "screen"));
		Assert.Equal(0, Time.timeScale);
		Play.Do("click Pause", "click PopupOk");
		// Closing the popup while the pause menu is up still leaves time stopped until Resume is
		// clicked.
		Assert.Equal(0, Time.timeScale);
		Play.Do("click Resume");
		Assert.Equal(1, Time.timeScale);

		Play.Do("click Accept", "click Pause", "click Resume");
		// The mission briefing holds the pause as well: Resume changes nothing until Go starts the
		// mission.
		Assert.Equal(0, Time.timeScale);
		Play.Do("click Go");
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void RanksPanelShowsPointsToTheNextRank()
	{
		Play.Boot();
		Play.Data.ExperiencePoints = 1500;
		Assert.DoesNotContain("NextRankPoints", Play.Do("click Play", "click Select", "wait 6", "screen"));
		// 1500 points shows 500 to go, so the next rank starts at 2000. The label exists only
		// while the panel is open.
		Assert.Contains("NextRankPoints: 500", Play.Do("click Ranks", "screen"));
		// Only the marker of the current rank is lit.
		Assert.True(Obj("Rank0Selected").GetComponent<Image>().enabled);
		Assert.False(Obj("Rank1Selected").GetComponent<Image>().enabled);
		Assert.DoesNotContain("NextRankPoints", Play.Do("click CloseRanks", "screen"));
	}

	[Fact]
	public void RanksRiseEvery2000PointsOneAtATimeUpToTheTop()
	{
		ToOffer(2);
		var ranks = GameController.Instance.RankController;
		// 1999 points keeps rank 0, and one more point reaches 2000 and rank 1.
		ranks.AddPoints(1999);
		Assert.Equal(0, Play.Data.Rank);
		ranks.AddPoints(1);
		Assert.Equal(1, Play.Data.Rank);
		// 5000 more makes 7000 points, enough for rank 3, yet a single AddPoints call raises the
		// rank by only one.
		ranks.AddPoints(5000);
		Assert.Equal(2, Play.Data.Rank);
		Assert.Equal(7000, Play.Data.ExperiencePoints);
		Assert.Contains("\"_rank\":2", Play.SavedFile);

		// Rank 22 with 45000 points: adding 1000 makes 46000, which is 23 times 2000 and the top
		// rank.
		Play.Data.Rank = 22;
		Play.Data.ExperiencePoints = 45000;
		ranks.AddPoints(1000);
		Assert.Equal(23, Play.Data.Rank);
		Assert.True(Game.Instance.IsHighestRank);
		// At the top rank more points no longer change the rank, and a mission win leaves it at 23
		// while the mission is still counted.
		ranks.AddPoints(1500);
		Assert.Equal(23, Play.Data.Rank);
		Assert.Contains("NextRankPoints: 500", Play.Do("click Ranks", "screen"));
		Assert.Contains("MISSION COMPLETE", Play.Do("click CloseRanks", "click Accept", "click Go", "goto CarAccident", "screen"));
		Assert.Equal(23, Play.Data.Rank);
		Assert.Equal(1, Play.Data.MissionsCompleted);
	}
}
