/*
 * Plays each mission kind from offer to result through the Play helpers, with the mission table
 * rewritten at boot so every offer is the kind under test. Offer boots and waits for the first
 * alert, and Until polls the screen in half-second steps. Line and Countdown pull values out of
 * named screen lines, while Queue and Live reach the private offer list and the spawned clones.
 * The checks cover offer timing, the briefing, the win and loss rules of each kind, rewards and
 * saving, the order of the built queue, and robber respawns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MissionTests
{
	/// <summary>
	/// Read through the game singleton on every use, so it follows the current scene.
	/// </summary>
	static MissionController Controller { get { return GameController.Instance.MissionController; } }

	// Boots with every mission slot holding mission `kind` (or the table `change` makes), picks the car
	// and plays until the first offer is up.
	static string Offer(int kind) { return Offer(m => { for (int i = 0; i < m.Length; i++) m[i] = m[kind]; }); }

	static string Offer(Action<Mission[]> change)
	{
		// The change runs inside boot, before the game reads the table.
		Play.Boot(() => change(GameScene.Missions));
		Play.Do("click Play", "click Select");
		// Waits up to 80 seconds for the alert, so callers start with the offer on screen.
		return Until("AlertMission");
	}

	// Plays half a second at a time until the screen shows `text` (or, with `shows` false, no longer does).
	static string Until(string text, float seconds = 80, bool shows = true)
	{
		// Polls in half-second steps, so a match is seen at most half a second late. The default
		// 80 seconds allows up to 160 polls.
		for (float t = 0; t < seconds; t += 0.5f)
		{
			string screen = Play.Do("wait 0.5", "screen");
			if (screen.Contains(text) == shows) return screen;
		}
		// The failure message names the text and says whether it never appeared or never went
		// away.
		Assert.Fail(text + (shows ? " never showed" : " stayed"));
		return null;
	}

	/// <summary>
	/// The AlertWait line holds the seconds left in parentheses, so (16) becomes 16.
	/// </summary>
	static int Countdown(string screen) { return int.Parse(Line(screen, "AlertWait").Trim('(', ')')); }

	/// <summary>
	/// The multiline anchors pick the value of the first line that starts with the name and a
	/// colon. A missing line gives an empty string.
	/// </summary>
	static string Line(string screen, string name) { return Regex.Match(screen, "^" + name + ": (.*)$", RegexOptions.Multiline).Groups[1].Value; }

	// The built offer queue: private, and nothing on screen shows what is queued after the current offer.
	static List<Mission> Queue()
	{
		// Reads the private queue by reflection. Writing to the returned list changes later
		// offers, as one test does.
		return (List<Mission>)typeof(MissionController).GetField("_missionsToDo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Controller);
	}

	/// <summary>
	/// Single requires exactly one live spawned clone with the prefix, so a leftover from an
	/// earlier mission fails the test.
	/// </summary>
	static Transform Live(string prefix) { return Engine.LiveObjects<Transform>().Single(t => t.name.StartsWith(prefix) && t.name.EndsWith("(Clone)")); }

	// Twelve arrests told apart by name.
	static void Arrests(Mission[] table)
	{
		// Each slot gets a default arrest with its own name, so the offer text tells the slots
		// apart.
		for (int i = 0; i < table.Length; i++) { table[i] = GameScene.DefaultMissions()[0]; table[i].name = "Arrest " + i; }
	}

	[Fact]
	public void OfferCountsDownAndIsDeclinedByButtonOrTimeoutThenTheNextComesLater()
	{
		string offer = Offer(4);
		float shown = Time.time;
		Assert.Contains("AlertMission: Speed Training", offer);
		Assert.Contains("AlertReward: $500", offer);
		Assert.Contains("[Decline]", offer);
		// Five seconds into the offer the countdown shows 15 to 17, so it starts near 20.
		Assert.InRange(Countdown(Play.Do("wait 5", "screen")), 15, 17);
		Assert.DoesNotContain("[Accept]", Until("AlertMission", 30, false));
		float timedOut = Time.time;
		// An unanswered offer disappears 20.5 to 22.5 seconds after it showed.
		Assert.InRange(timedOut - shown, 20.5f, 22.5f);
		Assert.Contains("AlertMission: Speed Training", Until("AlertMission"));
		// The next offer comes about 60 seconds after a timeout, and a Decline leads to the same
		// wait.
		Assert.InRange(Time.time - timedOut, 59.5f, 61f);

		float declined = Time.time;
		Assert.DoesNotContain("AlertMission", Play.Do("click Decline", "screen"));
		Assert.False(Controller.IsInMission);
		Until("AlertMission");
		Assert.InRange(Time.time - declined, 59.5f, 61f);

		// Cause and profile lists that are empty, as Unity serializes them, still give an offer.
		Assert.Contains("AlertMission: Robbery Pursuit", Offer(m =>
		{
			for (int i = 0; i < m.Length; i++) m[i] = m[0];
			// Kit.Set puts empty arrays into the private cause and profile lists of the shared
			// first entry.
			Kit.Set(m[0], "causes", new string[0]);
			Kit.Set(m[0], "profiles", new string[0]);
		}));
	}

	[Fact]
	public void AcceptShowsTheBriefingGoStartsAndAbortEnds()
	{
		Offer(4);
		string brief = Play.Do("click Accept", "screen");
		Assert.Contains("BriefingMission: Speed Training", brief);
		Assert.Contains("BriefingTime: Timeleft: 01:00", brief);
		Assert.Contains("BriefingInfo: Show what your car can do", brief);
		Assert.Contains("[Go]", brief);
		Assert.DoesNotContain("AlertMission", brief);
		// The briefing stops time until Go or Abort is clicked.
		Assert.Equal(0, Time.timeScale);
		string aborted = Play.Do("click Abort", "screen");
		Assert.DoesNotContain("Briefing", aborted);
		Assert.Equal(1, Time.timeScale);
		Assert.False(Controller.IsInMission);

		Until("AlertMission");
		string started = Play.Do("click Accept", "click Go", "wait 1", "screen");
		Assert.Contains("Objective: Reach 150 km/h", started);
		// One second after Go, the one-minute timer reads 00:59.
		Assert.Contains("Timer: 00:59", started);
		Assert.True(Controller.IsInMission);
		// During a mission the pause menu's Respawn reads Abort Mission. Clicking it ends the
		// mission and brings the minimap back.
		Assert.Contains("[Respawn] Abort Mission", Play.Do("click Pause", "screen"));
		string ended = Play.Do("click Respawn", "screen");
		Assert.DoesNotContain("Objective", ended);
		Assert.Contains("[MiniMap]", ended);
		Assert.False(Controller.IsInMission);
	}

	[Fact]
	public void ArrestIsWonByTouchingTheRobberForTheContactTime()
	{
		string offer = Offer(0);
		Assert.Contains("AlertDetails: Cause : ", offer);
		Assert.Contains(" | Profile : ", offer);
		Assert.Contains("InfoLabel: PROFILE", Play.Do("click Accept", "click Go", "screen"));
		// About three seconds of touching the robber win the arrest, and the robber's engine is
		// switched off afterwards.
		string won = Play.Do("follow RobberCar", "wait 3.2", "screen");
		Assert.Contains("MissionComplete: MISSION COMPLETE", won);
		Assert.Contains("MissionName: Robbery Pursuit", won);
		Assert.False(GameController.Instance.AiController.CurrentCarController.engineRunning);
		Assert.Equal(1500, Play.Data.Money);

		// The robber is removed while touching the car; its contact must not count in the next mission.
		Queue()[1] = GameScene.DefaultMissions()[3];
		Play.Do("click Continue", "click DialogFirst");
		Until("AlertMission");
		// Twenty seconds in, no result screen shows and the mission is still running.
		Assert.DoesNotContain("MISSION", Play.Do("click Accept", "click Go", "wait 20", "screen"));
		Assert.True(Controller.IsInMission);
	}

	[Fact]
	public void EscortsAreWonByStayingCloseAndLostByFallingBehind()
	{
		foreach (var (kind, vehicle, atEnd) in new[] { (5, "Ambulance", "CarAccident"), (6, "Ambulance", "PlaneAccident"), (7, "FireTruck", "LargeFire") })
		{
			string name = GameScene.DefaultMissions()[kind].name;
			Assert.Contains("AlertMission: " + name, Offer(kind));
			// Following at 10 m for five seconds shows that distance, and the destination clone
			// sits within 0.5 units of the escort's last point.
			string close = Play.Do("click Accept", "click Go", "follow " + vehicle + " 10", "wait 5", "screen");
			Assert.Contains("Distance: 10m", close);
			Assert.True(Vector3.Distance(Live(atEnd).position, Controller.GetComponent<EscortMissionsManager>().CurrentEscortLastPoint.position) < 0.5f);
			// Staying close lets the escort reach its end and win within 30 seconds.
			string won = Until("MISSION COMPLETE", 30);
			Assert.Contains("MissionName: " + name, won);
		}
		Offer(8);
		// Kind 8 is left alone for eight seconds so that the escort pulls away and the mission
		// fails. Exactly one loss event is sent.
		string lost = Play.Do("click Accept", "click Go", "wait 8", "screen");
		Assert.Contains("MissionFailed: MISSION FAILED", lost);
		Assert.Contains("FailedInfo: You fell too far behind the escorted vehicle.", lost);
		Assert.Single(GoogleAnalytics.Events, e => e.action == "Mission Lose");
	}

	[Fact]
	public void AccidentsAreWonOnArrival()
	{
		foreach (var (kind, target) in new[] { (2, "CarAccident"), (3, "PlaneAccident") })
		{
			Offer(kind);
			string going = Play.Do("click Accept", "click Go", "wait 1", "screen");
			Assert.Contains("InfoLabel: DISTANCE", going);
			// The distance label has its m suffix stripped, and accidents are placed 300 to 2000
			// units away.
			Assert.InRange(int.Parse(Line(going, "Info").TrimEnd('m')), 300, 2000);
			string won = Play.Do("goto " + target, "screen");
			Assert.Contains("MissionComplete: MISSION COMPLETE", won);
			Assert.Contains("MissionName: " + GameScene.Missions[kind].name, won);
		}
		// When every point of the player's side lies within 300 units, the farthest one is taken.
		foreach (var (kind, target, spot, leftLast) in new[] { (2, "CarAccident", "CarSpot", 10), (3, "PlaneAccident", "PlaneSpot", 4) })
		{
			Offer(kind);
			Play.Do("goto Start0");
			Vector3 car = Host.Car.transform.position;
			for (int i = 0; i <= leftLast; i++)
				Engine.LiveObjects<Transform>().Single(t => t.name == spot + i).position = car + new Vector3(0, 0, 100 + 10 * i);
#pragma warning disable xUnit1031 // the search runs apart, so that a freeze fails the test instead of hanging it
			Assert.True(Task.Run(() => Play.Do("click Accept", "click Go")).Wait(TimeSpan.FromSeconds(30)), target + " search never ended");
#pragma warning restore xUnit1031
			// The accident must land on that farthest spot, within one unit along z.
			Assert.Equal(car.z + 100 + 10 * leftLast, Live(target).position.z, 1);
			Assert.Contains("MISSION COMPLETE", Play.Do("goto " + target, "screen"));
		}
	}

	[Fact]
	public void SpeedTrainingIsWonAtTheTargetSpeed()
	{
		Offer(4);
		// 140 km/h is below the target, so no result shows. During the mission the car's top speed
		// is raised to 200.
		string slow = Play.Do("click Accept", "click Go", "drive 140", "wait 1", "screen");
		Assert.Contains("Info: 140km/h", slow);
		Assert.DoesNotContain("MISSION", slow);
		Assert.Equal(200, Host.Car.maxspeed);
		// Reaching 150 km/h wins at once.
		string won = Play.Do("drive 150", "screen");
		Assert.Contains("MissionComplete: MISSION COMPLETE", won);
		Assert.Contains("MissionName: Speed Training", won);
	}

	[Fact]
	public void CheckpointsAreWonThroughEveryGateAndLostOnACone()
	{
		Offer(9);
		Assert.Contains("BriefingTime: No time limit", Play.Do("click Accept", "screen"));
		// Touching a cone after a gate fails the run.
		string lost = Play.Do("click Go", "goto Checkpoint", "goto Cone", "screen");
		Assert.Contains("MissionFailed: MISSION FAILED", lost);
		Assert.Contains("FailedInfo: You hit a cone.", lost);

		Offer(9);
		Play.Do("click Accept", "click Go");
		// The course is picked as the one whose first waypoint lies within 2 units of the car's
		// start position.
		var course = Engine.LiveObjects<RCC_AIWaypointsContainer>().Single(c => c.name.StartsWith("Course") && Vector3.Distance(c.waypoints[0].position, Host.Car.transform.position) < 2);
		// The first waypoint is the start, so gates counts the points after it. Every gate but the
		// last passes without a result, and the last one wins.
		int gates = course.waypoints.Count - 1;
		for (int i = 1; i < gates; i++)
			Assert.DoesNotContain("MISSION", Play.Do("goto Checkpoint", "screen"));
		string won = Play.Do("goto Checkpoint", "screen");
		Assert.Contains("MissionComplete: MISSION COMPLETE", won);
		Assert.Contains("MissionName: Checkpoint Course", won);
	}

	[Fact]
	public void ResultScreensContinueToDrivingAndSaveTheWin()
	{
		Offer(4);
		Play.Do("click Accept", "click Go");
		// Speed training with no driving fails by 65 seconds, once its one minute is up.
		string lost = Until("MISSION FAILED", 65);
		Assert.Contains("MissionFailed: MISSION FAILED", lost);
		Assert.Contains("FailedInfo: Too slow this time.", lost);
		Assert.DoesNotContain("MISSION COMPLETE", lost);
		// Continue returns to driving with time running, and a loss leaves the completed count at
		// zero.
		string back = Play.Do("click Continue", "screen");
		Assert.DoesNotContain("MISSION", back);
		Assert.Contains("[Pause]", back);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(0, Play.Data.MissionsCompleted);

		Offer(2);
		string won = Play.Do("click Accept", "click Go", "goto CarAccident", "screen");
		Assert.Contains("MissionComplete: MISSION COMPLETE", won);
		// The money of 1,300 includes the 800 reward, and the win also gives 800 points.
		Assert.Contains("Money: 1,300", won);
		Assert.Contains("Reward: 800", won);
		Assert.Contains("WinPoints: 800", won);
		Assert.DoesNotContain("MISSION FAILED", won);
		string driving = Play.Do("click Continue", "screen");
		Assert.DoesNotContain("MISSION", driving);
		Assert.Contains("[MiniMap]", driving);
		Assert.False(Controller.IsInMission);
		// The win is saved with both the money and the completed count.
		Assert.Contains("\"_money\":1300", Play.SavedFile);
		Assert.Contains("\"_missionsCompleted\":1", Play.SavedFile);
	}

	[Fact]
	public void QueueHasSevenPassesOfTheFiveKindsWithOneEscortEachAndRepeats()
	{
		// The table is left unchanged, so the queue is built from the real mission list.
		Offer(m => { });
		// A one-second gap between offers instead of sixty, so 43 offers fit in a short test.
		Kit.Set(Controller, "_missionAlertMaxWaitTime", 1f);
		Kit.Set(Controller, "_missionAlertWaitTime", 1f);
		var offered = new List<string>();
		// 43 offers, one more than the 42 queued, show the queue starting over.
		for (int i = 0; i < 43; i++)
		{
			// The first offer is already on screen, and each later one is awaited.
			offered.Add(Line(i == 0 ? Play.Do("screen") : Until("AlertMission", 20), "AlertMission"));
			Play.Do("click Decline");
		}
		var queue = Queue();
		Assert.Equal(42, queue.Count);
		// The offers follow the queue in order, and the 43rd is the first again.
		Assert.Equal(queue.Select(m => m.name).Append(queue[0].name), offered);
		var five = new[] { 0, 2, 3, 4, 9 }.Select(i => GameScene.Missions[i]).ToList();
		var escorts = new List<Mission>();
		for (int pass = 0; pass < 7; pass++)
		{
			// Each pass of six holds each of the five regular kinds once plus one escort. Across
			// the seven passes, the escorts are the seven escort entries, each used once.
			var part = queue.Skip(pass * 6).Take(6).ToList();
			Assert.Equal(five.OrderBy(m => m.name), part.Where(five.Contains).OrderBy(m => m.name));
			escorts.Add(part.Single(m => m.IsEscort));
		}
		Assert.Equal(new[] { 1, 5, 6, 7, 8, 10, 11 }.Select(i => GameScene.Missions[i]).OrderBy(m => m.name), escorts.OrderBy(m => m.name));
	}

	[Fact]
	public void AccidentTimeBonusFollowsTheDistanceAndDoesNotGrowOnARepeat()
	{
		Offer(2);
		for (int round = 0; round < 2; round++)
		{
			string brief = Play.Do("click Accept", "screen");
			// The expected bonus is the distance over 25, raised to the next multiple of ten, with
			// a full ten added when it is already a multiple. For example, 1000 units gives 40,
			// then 50, for a briefing time of 60 plus 50 seconds, shown as 01:50.
			int bonus = (int)Vector3.Distance(Host.Car.transform.position, Live("CarAccident").position) / 25;
			bonus += 10 - bonus % 10;
			Assert.Contains("BriefingTime: Timeleft: " + TextUtils.TimeSpanToMmss(TimeSpan.FromSeconds(60 + bonus)), brief);
			if (round == 0) Play.Do("click Go", "goto CarAccident", "click Continue", "click DialogFirst");
			else Play.Do("click Abort");
			// The table's 60-second duration is unchanged after each round, so the bonus is not
			// added to the shared mission.
			Assert.Equal(60, GameScene.Missions[2].durationInSeconds);
			// Round 0 wins and waits for the next offer, while round 1 aborts.
			if (round == 0) Until("AlertMission");
		}
	}

	[Fact]
	public void ArrestBarFillsWithContactTimeOverTheTargetAndWinsPastIt()
	{
		Offer(0);
		Play.Do("wait 2", "click Accept", "click Go", "follow RobberCar", "wait 0.9");
		var bar = Engine.LiveObjects<Image>().Single(i => i.name == "ArrestBar");
		Play.Do("goto CityCentre", "wait 1");
		// While the car is apart the bar keeps the earlier contact, and it fills further when
		// contact resumes. The mission is won only once the total passes the target.
		Assert.InRange(bar.fillAmount, 0.3f, 0.37f);
		Play.Do("follow RobberCar", "wait 1.5", "goto CityCentre", "wait 0.5");
		Assert.InRange(bar.fillAmount, 0.83f, 0.9f);
		Assert.True(Controller.IsInMission);
		Assert.DoesNotContain("MISSION", Play.Do("screen"));
		Assert.Contains("MISSION COMPLETE", Play.Do("follow RobberCar", "wait 0.5", "screen"));
	}

	[Fact]
	public void EscortDistanceColoursTheTextAndFallingBehindOrTouchingLoses()
	{
		Offer(1);
		Play.Do("click Accept", "click Go", "wait 3");
		var text = Engine.LiveObjects<TextMeshProUGUI>().Single(t => t.name == "Distance");
		// At 30 m the text is green, at 40 yellow and at 59 red, and at 61 m the mission is lost.
		foreach (var (metres, colour) in new[] { (30, Color.green), (40, Color.yellow), (59, Color.red) })
		{
			Assert.Contains("Distance: " + metres + "m", Play.Do("follow EscortCar " + metres, "screen"));
			Assert.Equal(colour, text.color);
		}
		Assert.True(Controller.IsInMission);
		Assert.Contains("FailedInfo: You fell too far behind the escorted vehicle.", Play.Do("follow EscortCar 61", "screen"));

		Offer(1);
		// A distance of 0 means touching the escorted car, which fails the mission at once.
		string touched = Play.Do("click Accept", "click Go", "wait 3", "follow EscortCar 0", "screen");
		Assert.Contains("MissionFailed: MISSION FAILED", touched);
		Assert.Contains("FailedInfo: Don't touch to escort vehicle", touched);
	}

	[Fact]
	public void RobbersThatNeverArriveAreRespawnedThreeTimesThenTheNextMissionIsOffered()
	{
		Play.Boot(() => Arrests(GameScene.Missions));
		Play.Do("click Play", "click Select", "wait 6", "goto CityCentre");
		var robbers = new HashSet<RCC_CarControllerV3>();
		var spawned = new List<float>();
		// Polls for up to 150 seconds in half-second steps. A spawn counts when the live robbers
		// include none seen before.
		for (int i = 0; i < 300 && spawned.Count < 5; i++)
		{
			Assert.DoesNotContain("AlertMission", Play.Do("wait 0.5", "screen"));
			var now = Engine.LiveObjects<RCC_CarControllerV3>().Where(c => c.name.StartsWith("Robber")).ToList();
			if (now.Count > 0 && !now.Any(robbers.Contains)) spawned.Add(Time.time);
			robbers.UnionWith(now);
		}
		// Four pairs for the arrest (three retries), then the fifth pair comes for the next mission.
		Assert.Equal(5, spawned.Count);
		// Respawns come 29.5 to 31.5 seconds apart, so about every 30 seconds.
		for (int i = 1; i < 5; i++) Assert.InRange(spawned[i] - spawned[i - 1], 29.5f, 31.5f);
		var queue = Queue();
		// Driving to the robber brings up the offer for queue slot 1 within ten seconds.
		Play.Do("goto RobberCar");
		Assert.Contains("AlertMission: " + queue[1].name, Until("AlertMission", 10));
	}

	[Fact]
	public void OneRobberRaisesOneAlertFromTheSecondArrestOfferOn()
	{
		Offer(Arrests);
		var queue = Queue();
		// The first three arrest offers each show their queued name and a countdown of 15 to 17
		// after five seconds, and each is declined in turn.
		for (int i = 0; i < 3; i++)
		{
			string offer = i == 0 ? Play.Do("screen") : Until("AlertMission");
			Assert.Contains("AlertMission: " + queue[i].name, offer);
			Assert.InRange(Countdown(Play.Do("wait 5", "screen")), 15, 17);
			Play.Do("click Decline");
		}
	}
}
