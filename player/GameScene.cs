// The Game scene and the game's prefabs, as the scene file and the Resources folder would hold them:
// the city (start points, waypoint loops, accident points, crowds, collectibles, water, city sides),
// GameController with every controller and view it names, and the twelve missions (tests may
// change `Missions` after Register and before the scene loads).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class GameScene
{
	public static Mission[] Missions;

	static readonly string[] RobberNames = { "RobberCarA", "RobberCarB" };
	static readonly string[] CarAccidentNames = { "CarAccidentA", "CarAccidentB" };
	static readonly string[] PlaneAccidentNames = { "PlaneAccidentA", "PlaneAccidentB" };
	// The escorted vehicle of each escort mission.
	static readonly Dictionary<MissionType, string> EscortCars = new Dictionary<MissionType, string>
	{
		{ MissionType.ESCORT, "EscortCar" }, { MissionType.AMBULANCE_ESCORT_WITH_CAR_ACCIDENT, "Ambulance" },
		{ MissionType.AMBULANCE_ESCORT_WITH_PLANE_ACCIDENT, "Ambulance" }, { MissionType.FIRE_ESCORT, "FireTruck" },
		{ MissionType.ARMY_ESCORT, "ArmyTruck" }, { MissionType.BANK_TRUCK_ESCORT, "BankTruck" }, { MissionType.SWAT_ESCORT, "SwatVan" },
	};
	static GameObject _marker, _checkpoint, _largeFire;

	static Mission M(MissionType type, string name, string objective, string shortInfo, int duration, int reward, int winTarget,
		string longInfo, string failedText, params string[] causes)
	{
		var m = new Mission { type = type, name = name, objective = objective, shortInfo = shortInfo, durationInSeconds = duration,
			reward = reward, winTarget = winTarget, longInfo = longInfo, failedText = failedText };
		return Kit.Set(m, "causes", causes);
	}

	// Mission i has MissionType i. winTarget: arrest = seconds of contact, accidents = arrival distance,
	// speed training = km/h, escorts = the most distance allowed behind; duration 0 = no time limit.
	public static Mission[] DefaultMissions()
	{
		const string escortFail = "You fell too far behind the escorted vehicle.";
		var missions = new[]
		{
			M(MissionType.ARREST, "Robbery Pursuit", "Stop the robber's car", "Stay on his bumper", 90, 1000, 3,
				"A robber is fleeing. Keep your car against his until he gives up.", "The robber got away.",
				"Bank robbery", "Stolen car", "Shop break-in"),
			M(MissionType.ESCORT, "Guest Escort", "Escort the guest's car", "Stay close behind", 150, 1500, 60,
				"A city guest crosses town. Keep close behind the car until it arrives.", escortFail,
				"A visiting mayor goes to the town hall", "A famous singer heads to the concert hall"),
			M(MissionType.CAR_ACCIDENT, "Car Crash", "Get to the crash site", "Hurry to the crash", 60, 800, 15,
				"Two cars collided. Get to the site before time runs out.", "Help came too late.",
				"Two cars collided at a crossing", "A van hit a parked car"),
			M(MissionType.PLANE_ACCIDENT, "Plane Crash", "Get to the crashed plane", "Hurry to the plane", 60, 1200, 15,
				"A small plane came down in the city. Find it before time runs out.", "Help came too late.",
				"A small plane came down near the road", "A crop sprayer crashed by the fields"),
			M(MissionType.SPEED_TRAINING, "Speed Training", "Reach 150 km/h", "Floor it", 60, 500, 150,
				"Show what your car can do: reach 150 km/h before time runs out.", "Too slow this time.",
				"Monthly driving test", "The recruits want a demonstration"),
			M(MissionType.AMBULANCE_ESCORT_WITH_CAR_ACCIDENT, "Ambulance To Crash", "Escort the ambulance to the crash", "Clear the way", 120, 1800, 60,
				"An ambulance is heading to a car crash. Stay close behind it.", escortFail,
				"Injured drivers wait for help"),
			M(MissionType.AMBULANCE_ESCORT_WITH_PLANE_ACCIDENT, "Ambulance To Plane", "Escort the ambulance to the plane", "Clear the way", 120, 2000, 60,
				"An ambulance is heading to a crashed plane. Stay close behind it.", escortFail,
				"Plane passengers need help"),
			M(MissionType.FIRE_ESCORT, "Fire Alarm", "Escort the fire truck", "Clear the way", 120, 2200, 60,
				"A building is on fire. Lead the fire truck there and stay close.", escortFail,
				"A warehouse is burning", "Smoke over the old market"),
			M(MissionType.ARMY_ESCORT, "Army Convoy", "Escort the army truck", "Stay with the convoy", 150, 2500, 60,
				"An army truck moves equipment across town. Stay close behind it.", escortFail,
				"Equipment moves to the base"),
			M(MissionType.CHECKPOINTS_TRAINING, "Checkpoint Course", "Drive through every checkpoint", "No time limit", 0, 700, 0,
				"Drive through each checkpoint without touching the cones.", "You hit a cone.",
				"Driving skills test"),
			M(MissionType.BANK_TRUCK_ESCORT, "Cash Transport", "Escort the bank truck", "Guard the cash", 150, 2800, 60,
				"A bank truck carries cash between branches. Stay close behind it.", escortFail,
				"Cash moves between banks"),
			M(MissionType.SWAT_ESCORT, "SWAT Support", "Escort the SWAT van", "Back up the team", 150, 3000, 60,
				"A SWAT team heads to a hostage scene. Stay close behind their van.", escortFail,
				"Hostages held downtown"),
		};
		Kit.Set(missions[0], "profiles", new[] { "Male, about 30, armed", "Female, about 25, reckless driver", "Male, about 45, known car thief" });
		return missions;
	}

	public static void Register()
	{
		Missions = DefaultMissions();
		foreach (var n in RobberNames)
		{
			var triangle = Kit.Obj("WarningTriangle", new Vector3(0, 3, 0), CarPrefab("RobberCars/" + n, "Robber", 60).transform);
			triangle.AddComponent<SpriteRenderer>().enabled = false;
			triangle.AddComponent<WarningTriangle>();
		}
		foreach (var n in EscortCars.Values.Distinct()) CarPrefab("EscortVehicles/" + n, "EscortVehicle", 50);
		foreach (var n in CarAccidentNames) Kit.Prefab(n, "CarAccidents/" + n);
		foreach (var n in PlaneAccidentNames) Kit.Prefab(n, "PlaneAccidents/" + n);
		_marker = Kit.Prefab("Marker");
		_largeFire = Kit.Prefab("LargeFire");
		// A gate: the Checkpoint trigger in the middle, a cone trigger 8 units to each side.
		_checkpoint = Kit.Prefab("CheckpointGate");
		Kit.Collider(Kit.Obj("Checkpoint", _checkpoint.transform), 3, true).gameObject.AddComponent<Checkpoint>();
		foreach (int side in new[] { -1, 1 })
			Kit.Collider(Kit.Obj(side < 0 ? "ConeLeft" : "ConeRight", new Vector3(8 * side, 0, 0), _checkpoint.transform), 1, true).gameObject.AddComponent<RoadCone>();
		UnityEngine.SceneManagement.SceneManager.Register("Game", Build);
	}

	static GameObject CarPrefab(string path, string tag, float maxSpeed)
	{
		var go = Kit.Prefab(path.Substring(path.IndexOf('/') + 1), path);
		var body = go.AddComponent<Rigidbody>();
		Kit.Add<Car>(go, "_name", go.name, "_yOffset", 0.5f, "_speed", maxSpeed / 3.6f, "_acceleration", 50f, "_handling", 50f);
		Kit.Add<RCC_CarControllerV3>(go, "maxspeed", maxSpeed, "rigid", body);
		go.AddComponent<RCC_AICarController>();
		Kit.Collider(go, 2, false, tag);
		return go;
	}

	static Vector3 P(float x, float z) { return new Vector3(x, 0, z); }

	// Points named NAME0, NAME1... under a group called `group` (not a prefix of NAME, so `goto NAME` finds a point).
	static Transform[] Points(string group, string name, Transform parent, IEnumerable<Vector3> at)
	{
		var g = Kit.Obj(group, parent).transform;
		return at.Select((p, i) => Kit.Obj(name + i, p, g).transform).ToArray();
	}

	// A waypoint path; each point faces along the path (so a checkpoint's cones stand across the road).
	static RCC_AIWaypointsContainer Path(string name, Transform parent, IList<Vector3> at)
	{
		var points = Points(name, name + "_", parent, at);
		for (int i = 0; i < points.Length; i++)
			points[i].rotation = Quaternion.LookRotation(i + 1 < at.Count ? at[i + 1] - at[i] : at[i] - at[i - 1]);
		return points[0].parent.gameObject.AddComponent<RCC_AIWaypointsContainer>();
	}

	// A straight path along x: the first point, the second `first` units on, the rest `step` apart.
	static Vector3[] Line(float x, float z, float dx, int count, float first = 20, float step = 120)
	{
		return Enumerable.Range(0, count).Select(i => P(x + dx * (i == 0 ? 0 : first + step * (i - 1)), z)).ToArray();
	}

	// The map: the left side of the city is x < 0, the right x > 0, each about 1000 by 700 units.
	static void Build()
	{
		var gcObject = Kit.Obj("GameController");  // first, so its Start runs before the other controllers'
		var gc = Kit.Add<GameController>(gcObject, "_dontDestroyOnLoad", false);
		var mcObject = Kit.Obj("Missions");
		var mc = mcObject.AddComponent<MissionController>();

		// World
		var city = Kit.Obj("City").transform;
		Kit.Obj("Terrain", city).AddComponent<Terrain>();
		var trees = Kit.Obj("Trees", city).transform;
		Func<string, GameObject[]> treeGroup = n => Enumerable.Range(0, 3).Select(i => Kit.Obj(n + i, P(-900 + 600 * i, 450), trees)).ToArray();
		Kit.Add<LandscapeController>(trees.gameObject, "oak801s", treeGroup("Oak"), "bush400s", treeGroup("Bush"), "palms", treeGroup("Palm"), "oak300s", treeGroup("SmallOak"));
		Kit.Collider(Kit.Obj("Water", P(0, 700), city), 60, true, "Water");
		Kit.Collider(Kit.Obj("LeftCity", P(-550, 0), city), 540, true, "LeftCity");
		Kit.Collider(Kit.Obj("RightCity", P(550, 0), city), 540, true, "RightCity");
		var look = Kit.Obj("CityCentre", P(0, 0), city).transform;
		// Start points 0-10 on the left side, 11-15 on the right, all on the robbers' loop.
		var starts = Points("PlayerStarts", "Start", city, new[] { P(-800, 200), P(-600, 200), P(-400, 200), P(-200, 200), P(-800, -200), P(-600, -200),
			P(-400, -200), P(-200, -200), P(-900, -100), P(-900, 0), P(-900, 100), P(300, 200), P(600, 200), P(800, -200), P(500, -200), P(200, -200) });
		// The robbers' loop: a 1800 by 400 rectangle round the city, a waypoint every 100 units.
		var loop = new List<Vector3>();
		for (int x = -900; x < 900; x += 100) loop.Add(P(x, 200));
		for (int z = 200; z > -200; z -= 100) loop.Add(P(900, z));
		for (int x = 900; x > -900; x -= 100) loop.Add(P(x, -200));
		for (int z = -200; z < 200; z += 100) loop.Add(P(-900, z));
		var robberLoop = Path("RobberLoop", city, loop);
		// Accident points, left side first (cars 0-10, planes 0-4); each side's span is far over 600.
		var carSpots = Points("CarSpots", "CarSpot", city, new[] { P(-1000, -300), P(-1000, 300), P(-750, -300), P(-750, 300), P(-500, -300), P(-500, 300),
			P(-250, -300), P(-250, 300), P(-1000, 0), P(-500, 0), P(-150, 0), P(1000, -300), P(1000, 300), P(600, -300), P(600, 300), P(250, 0), P(1000, 0) });
		var planeSpots = Points("PlaneSpots", "PlaneSpot", city, new[] { P(-1000, -350), P(-1000, 350), P(-300, -350), P(-300, 350), P(-650, 0),
			P(1000, -350), P(1000, 350), P(300, 350), P(300, -350) });
		var routes = new[] { Line(-900, 50, 1, 5), Line(-300, -50, -1, 5), Line(300, 50, 1, 5), Line(900, -50, -1, 5) }
			.Select((l, i) => Path("Route" + i, city, l)).ToArray();
		var courses = new[] { Line(-800, -100, 1, 5, 80, 80), Line(500, 100, 1, 4, 80, 80), Line(-200, 120, -1, 6, 80, 80) }
			.Select((l, i) => Path("Course" + i, city, l)).ToArray();
		// Crowds near some start points, off the roads to the city centre.
		var crowds = new[] { P(-700, 330), P(-300, -330), P(400, 330), P(700, -330) }.Select((c, i) =>
		{
			var people = Kit.Obj("Crowd" + i, c, city);
			foreach (var offset in new[] { P(0, 0), P(3, 0), P(-3, 2) }) Kit.Collider(Kit.Obj("Person", c + offset, people.transform), 1, false, "People");
			people.SetActive(false);
			return new Population { People = people, Center = people.transform };
		}).ToArray();
		var bonusParent = Kit.Obj("Bonuses", city);
		var bonuses = Enumerable.Range(0, 20).Select(i =>
		{
			var bonus = Kit.Obj("Bonus" + i, P(-950 + 100 * i, i % 2 == 0 ? 260 : -260), bonusParent.transform);
			Kit.Collider(bonus, 2, true);
			return Kit.Add<Bonus>(bonus, "_id", i);
		}).ToArray();

		var cameraObject = Kit.Obj("MainCamera", new Vector3(0, 30, -40));
		cameraObject.tag = "MainCamera";
		var camera = cameraObject.AddComponent<Camera>();
		cameraObject.AddComponent<ScreenShoter>();
		var rccCamera = cameraObject.AddComponent<RCC_Camera>();
		var mapCamera = Kit.Obj("MiniMapCamera", new Vector3(0, 300, 0)).AddComponent<Camera>();
		var mapArrow = Kit.Obj("MapArrow", new Vector3(0, 250, 0)).transform;
		var largeMapMesh = Kit.Obj("LargeMapMesh", new Vector3(740, 200, -300)).AddComponent<MeshRenderer>();
		largeMapMesh.enabled = false;

		// Controllers
		var traffic = Kit.Add<TrafficController>(Kit.Obj("Traffic"), "_dontDestroyOnLoad", false);
		var population = Kit.Add<PopulationController>(Kit.Obj("Population"), "_populations", crowds);
		var player = Kit.Obj("Player").AddComponent<PlayerController>();
		var ai = Kit.Add<AIController>(Kit.Obj("AI"), "_robberCarNames", RobberNames, "_aiWayPointsContainer", robberLoop);
		var fire = Kit.Add<FireController>(Kit.Obj("Fire"), "_largeFire", _largeFire);
		var dashboard = Kit.Obj("CarDashboardController").AddComponent<CarDashboardController>();
		var soundsObject = Kit.Obj("Sounds");
		var sounds = Kit.Add<SoundsController>(soundsObject, "_policeSirenSource", soundsObject.AddComponent<AudioSource>(), "_policeSiren", new AudioClip { name = "Siren" });
		var rank = Kit.Obj("RankController").AddComponent<RankController>();
		var bonus = Kit.Add<BonusController>(bonusParent, "_bonuses", bonuses);
		var mobile = Kit.Obj("MobileControls").AddComponent<RCC_MobileButtons>();
		var accidents = Kit.Add<AccidentMissionsManager>(mcObject, "_carAccidentNames", CarAccidentNames, "_planeAccidentNames", PlaneAccidentNames,
			"_carAccidentPoints", carSpots, "_planeAccidentPoints", planeSpots, "_marker", _marker);
		var escorts = Kit.Add<EscortMissionsManager>(mcObject, "_escortMissions",
			EscortCars.Select(e => new EscortMission { Type = e.Key, Containers = routes, CarNames = new[] { e.Value } }).ToArray());
		var checkpoints = Kit.Add<CheckpointsMissionManager>(mcObject, "_checkpoint", _checkpoint, "_waypointsContainers", courses);

		// UI: the main HUD (hidden behind the mission result), then the overlays.
		var canvas = Kit.Panel("Canvas");
		canvas.AddComponent<Canvas>();
		var ui = canvas.transform;
		var main = Kit.Panel("MainUI", ui);
		var hud = main.transform;
		Kit.Button("Pause", hud, gc.ShowPausePanel, "II");
		var siren = Kit.Button("Siren", hud, player.TurnSiren, "Siren");

		var dashView = Kit.Panel("CarDashboard", hud);
		var fuel = Kit.Panel("Fuel", dashView.transform);
		Kit.Add<CarDashboardView>(dashView, "_fuelContainer", fuel, "_carSpeedTextView", Kit.Text("Speed", dashView.transform, "0km/h"),
			"_carFuelStatusImage", Kit.Image("FuelGauge", fuel.transform));
		Kit.Fields(dashboard, "_carDashboard", dashView.GetComponent<CarDashboardView>());

		var mapView = Kit.Panel("MiniMapView", hud);
		var miniMap = mapView.AddComponent<MiniMapController>();
		var largeMap = Kit.RawImage("LargeMap", mapView.transform);
		largeMap.enabled = false;
		var mapImage = Kit.RawImage("MapImage", mapView.transform);
		mapImage.rectTransform.sizeDelta = new Vector2(350, 350);
		Kit.Button("MiniMap", mapView.transform, miniMap.TouchedOnMap);
		Kit.Fields(miniMap, "_camera", mapCamera, "_largeMap", largeMap, "_smallRenderTexture", new RenderTexture(350, 350, 24),
			"_largeRenderTexture", new RenderTexture(750, 750, 24), "_cameraTransform", mapCamera.transform, "_locationArrow", mapArrow,
			"_map", mapImage, "_mapButton", Kit.Button("Map", hud, miniMap.ShowMapFromMission, "Map", false),
			"_largeMapMesh", largeMapMesh);

		var rankView = Kit.Panel("RankBadge", hud);
		Kit.Button("Ranks", rankView.transform, rank.ShowRanks, "Ranks");
		var rankList = Kit.Panel("RankList", rankView.transform, false);
		Kit.Button("CloseRanks", rankList.transform, rank.HideRanks, "Close");
		Kit.Add<RankView>(rankView, "_panel", rankList, "_currentRankImage", Kit.Image("RankImage", rankView.transform),
			"_selectedImages", Enumerable.Range(0, 24).Select(i => Kit.Image("Rank" + i + "Selected", rankList.transform)).ToArray(),
			"_nextRankMoney", Kit.Text("NextRankPoints", rankList.transform));
		Kit.Fields(rank, "_rankView", rankView.GetComponent<RankView>(), "_rankSprites", LobbyScenes.RankSprites);

		var md = Kit.Panel("MissionDashboard", hud, false).transform;
		var small = Kit.Panel("SmallPanel", md, false);
		var big = Kit.Panel("EscortPanel", md, false);
		var radar = Kit.Panel("RadarPanel", md);
		var status = Kit.Panel("ArrestStatus", md, false);
		Kit.Add<MissionDashboardView>(md.gameObject, "_smallContainer", small, "_bigContainer", big, "_radarPanel", radar, "_statusPanel", status,
			"_radarTransform", Kit.Panel("Radar", radar.transform).GetComponent<RectTransform>(),
			"_smallObjective", Kit.Text("Objective", small.transform), "_smallInfoText", Kit.Text("InfoLabel", small.transform),
			"_smallInfo", Kit.Text("Info", small.transform), "_smallTimer", Kit.Text("Timer", small.transform),
			"_bigObjective", Kit.Text("EscortObjective", big.transform), "_bigWarningText", Kit.Text("DistanceLabel", big.transform),
			"_bigWarning", Kit.Text("Distance", big.transform), "_missionWinStatusImage", Kit.Image("ArrestBar", status.transform));

		var pause = Kit.Panel("PauseMenu", ui, false).transform;
		Kit.Button("Resume", pause, gc.HidePausePanel, "Resume");
		var respawn = Kit.Button("Respawn", pause, gc.Respawn, "Respawn");
		Kit.Button("Menu", pause, gc.GoToMenu, "Menu");
		Kit.Button("Garage", pause, gc.GoToGarage, "Garage");
		var modes = new[] { "Touch", "Wheel", "Tilt" }.Select((n, i) => Kit.Image(n + "Selected", Kit.Button(n, pause, () => gc.SelectControlMode(i), n).transform)).ToArray();
		var pauseView = Kit.Add<PauseView>(pause.gameObject, "_driveModeSelectedImages", modes, "_respawnButtonText", Kit.Label(respawn));

		var refuel = Kit.Panel("Refuel", ui, false).transform;
		var refuelView = Kit.Add<RefuelView>(refuel.gameObject, "_refuelImage", Kit.Image("RefuelBar", refuel), "_totalDistance", Kit.Text("RefuelDistance", refuel),
			"_maxSpeed", Kit.Text("RefuelMaxSpeed", refuel), "_bonusFound", Kit.Text("RefuelBonus", refuel),
			"_fillingText", Kit.Text("RefuelFilling", refuel, "Out of fuel. Filling up..."), "_goButton", Kit.Button("RefuelGo", refuel, gc.GoFromRefuel, "Go", false));

		var alert = Kit.Panel("MissionAlert", ui, false).transform;
		var alertView = Kit.Add<MissionAlertView>(alert.gameObject, "_missionName", Kit.Text("AlertMission", alert), "_missionDetails", Kit.Text("AlertDetails", alert),
			"_missionReward", Kit.Text("AlertReward", alert), "_missionWaitTime", Kit.Text("AlertWait", alert), "_computerLoadingText", Kit.Text("AlertLoading", alert));
		Kit.Button("Accept", alert, mc.OnMissionAccept, "Accept");
		Kit.Button("Decline", alert, mc.OnMissionDecline, "Decline");

		var brief = Kit.Panel("MissionBriefing", ui, false).transform;
		var loadingView = Kit.Add<MissionLoadingView>(brief.gameObject, "_bigPanelInfo", Kit.Text("BriefingObjective", brief), "_misionName", Kit.Text("BriefingMission", brief),
			"_rewardMoney", Kit.Text("BriefingReward", brief), "_smallPanelInfo", Kit.Text("BriefingInfo", brief), "_timeLeft", Kit.Text("BriefingTime", brief),
			"_loading", Kit.Text("BriefingLoading", brief, "Loading..."), "_go", Kit.Button("Go", brief, mc.StartMission, "Go", false),
			"_rankImage", Kit.Image("BriefingRank", brief));
		Kit.Button("Abort", brief, mc.AbortMission, "Abort");

		var result = Kit.Panel("MissionResult", ui, false).transform;
		var winTitle = Kit.Text("MissionComplete", result, "MISSION COMPLETE").gameObject;
		var failTitle = Kit.Text("MissionFailed", result, "MISSION FAILED").gameObject;
		var moneyPanel = Kit.Panel("MoneyPanel", result, false);
		var rewardPanel = Kit.Panel("RewardDetails", result, false);
		var winRank = Kit.Panel("WinRankInfo", rewardPanel.transform);
		var failedPanel = Kit.Panel("FailedDetails", result, false);
		winTitle.SetActive(false);
		failTitle.SetActive(false);
		Kit.Button("Continue", rewardPanel.transform, mc.FinishMission, "Continue");
		var ias = Kit.Image("AdHandler", result).gameObject.AddComponent<IAS_HandlerCanvas>();
		var completedView = Kit.Add<MissionCompletedView>(result.gameObject, "_missionWinTextPanel", winTitle, "_missionFailedTextPanel", failTitle,
			"_moneyPanel", moneyPanel, "_missionRewardDetailsPanel", rewardPanel, "_missionFailedDetailsPanel", failedPanel, "_winRankInfoPanel", winRank,
			"_moneyText", Kit.Text("Money", moneyPanel.transform), "_rewardMoneyText", Kit.Text("Reward", rewardPanel.transform),
			"_missionTypeName", Kit.Text("MissionName", rewardPanel.transform), "_failedInfoText", Kit.Text("FailedInfo", failedPanel.transform),
			"_failedPointsText", Kit.Text("FailedPoints", failedPanel.transform), "_winPointsText", Kit.Text("WinPoints", winRank.transform),
			"_winRankImage", Kit.Image("WinRank", winRank.transform), "_currentRankImage", Kit.Image("CurrentRank", winRank.transform),
			"_nextRankImage", Kit.Image("NextRank", winRank.transform), "_failedRankImage", Kit.Image("FailedRank", failedPanel.transform),
			"_failedContinueButton", Kit.Button("Continue", failedPanel.transform, mc.FinishMission, "Continue"), "_ias", ias);

		Kit.Fields(player, "_playerStartPositions", starts, "_playerLookPosition", look, "_sirenButton", siren, "_carNames", LobbyScenes.CarNames);
		Kit.Fields(mc, "_missionAlertView", alertView, "_missionDashboardView", md.GetComponent<MissionDashboardView>(), "_missionLoadingView", loadingView,
			"_missionCompletedView", completedView, "_accidentMissionsManager", accidents, "_escortMissionsManager", escorts,
			"_checkpointsMissionManager", checkpoints, "_mainUI", main, "_missions", Missions);
		Kit.Fields(gc, "_trafficController", traffic, "_populationController", population, "_playerController", player, "_aiController", ai,
			"_miniMapController", miniMap, "_missionController", mc, "_fireController", fire, "_carDashboardController", dashboard,
			"_soundsController", sounds, "_rankController", rank, "_bonusController", bonus, "_rccCamera", rccCamera,
			"_rccMobileButtonsController", mobile, "_pauseView", pauseView, "_refuelView", refuelView, "_camera", camera,
			"_terrain", city.GetComponentInChildren<Terrain>(), "_cars", LobbyScenes.Cars);
	}
}
