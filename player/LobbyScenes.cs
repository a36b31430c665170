// The lobby side of the host's part: the police car prefabs and the scenes "Boot" (loading screens),
// "Data" (kept services: game data, billing, popups, quit prompt, ads, analytics, push) and
// "MenuAndGarage" (menu, settings, garage, shop), built in code as their scene files would hold them.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class LobbyScenes
{
	// Made up: name, price, acceleration %, speed % (of 360 km/h), handling %.
	static readonly (string name, int price, float acc, float speed, float handling)[] Specs =
	{
		("GT500", 0, 40, 50, 45), ("Patroller", 500, 50, 55, 50), ("Pursuer", 3000, 60, 60, 60),
		("Striker", 8000, 70, 66, 70), ("Nightwolf", 20000, 85, 75, 80),
	};

	/// <summary>
	/// Register builds these once, in the order of Specs, so index i is the same car in PoliceCars,
	/// CarNames and the garage indicators; the car selection and the garage controller receive this
	/// same array.
	/// </summary>
	public static RCC_CarControllerV3[] PoliceCars;
	public static string[] CarNames;
	/// <summary>
	/// Reads the Car component off each prefab into a new array on every access; before Register
	/// has run, PoliceCars is null and Select throws ArgumentNullException.
	/// </summary>
	public static Car[] Cars { get { return PoliceCars.Select(c => c.GetComponent<Car>()).ToArray(); } }
	/// <summary>
	/// Register loads 24 of these, Rank0 to Rank23, for the game loading screen's rank image.
	/// </summary>
	public static Sprite[] RankSprites;

	static PopupView _popup;
	static DialogPopupView _dialog;
	static ShopItem _moneyItem, _fuelItem, _adsItem;

	/// <summary>
	/// Fills the statics and the popup and shop item prefabs first, then registers the three scene
	/// builders, which read those values when they build.
	/// </summary>
	public static void Register()
	{
		PoliceCars = Specs.Select(s =>
		{
			var go = Kit.Prefab(s.name, "PoliceCars/" + s.name);
			go.AddComponent<Rigidbody>();
			// Capacity and tank are both 30, so each car starts with a full tank.
			var car = Kit.Add<RCC_CarControllerV3>(go, "fuelTankCapacity", 30f, "fuelTank", 30f, "fuelConsumptionRate", 1f);
			// Copies the spec row into the Car: Pursuer, for example, gets price 3000 and 60 for
			// acceleration, speed and handling.
			Kit.Add<Car>(go, "_name", s.name, "_price", s.price, "_acceleration", s.acc, "_speed", s.speed, "_handling", s.handling);
			go.AddComponent<RCC_PoliceSiren>();
			Kit.Collider(go, 2.5f, false, "Player");
			return car;
		}).ToArray();
		CarNames = Specs.Select(s => s.name).ToArray();
		RankSprites = Enumerable.Range(0, 24).Select(i => Kit.Sprite("Rank" + i)).ToArray();

		// The plain popup has one button; the dialog passes a second name and so also gets a
		// second button and its label.
		_popup = Popup<PopupView>("Popup", "PopupOk", null);
		_dialog = Popup<DialogPopupView>("Dialog", "DialogFirst", "DialogSecond");
		// All three shop item prefabs share these three money icons.
		var icons = new[] { Kit.Sprite("MoneySmall"), Kit.Sprite("MoneyMedium"), Kit.Sprite("MoneyLarge") };
		// The money item's amount text starts empty, while the fuel and ads items carry fixed
		// captions.
		_moneyItem = Item("MoneyItem", "", icons);
		_fuelItem = Item("FuelItem", "UNLIMITED FUEL", icons);
		_adsItem = Item("NoAdsItem", "NO ADS", icons);

		SceneManager.Register("Boot", BuildBoot);
		SceneManager.Register("Data", BuildData);
		SceneManager.Register("MenuAndGarage", BuildLobby);
	}

	static T Popup<T>(string name, string first, string second) where T : PopupView
	{
		var go = Kit.Prefab(name);
		go.AddComponent<RectTransform>();
		var text = Kit.Text(name + "Text", go.transform);
		var b1 = Kit.Button(first, go.transform, null, "");
		var view = Kit.Add<T>(go, "_text", text, "_firstButton", b1, "_firstButtonText", Kit.Label(b1));
		if (second != null)
		{
			var b2 = Kit.Button(second, go.transform, null, "");
			Kit.Set(view, "_secondButton", b2);
			Kit.Set(view, "_secondButtonText", Kit.Label(b2));
		}
		return view;
	}

	static ShopItem Item(string name, string label, Sprite[] icons)
	{
		var go = Kit.Prefab(name);
		go.AddComponent<RectTransform>();
		// All five fields are set in one call; the amount text gets the item's caption, and the
		// buy button reads BUY.
		var item = Kit.Add<ShopItem>(go, "_money", Kit.Text("Amount", go.transform, label), "_price", Kit.Text("Price", go.transform),
			"_buyButton", Kit.Button("BuyPack", go.transform, null, "BUY"), "_moneyImage", Kit.Image("Icon", go.transform), "_moneyIcons", icons);
		go.AddComponent<ShopItemNames>();
		return item;
	}

	static RectTransform Rect(GameObject go, float w = 100, float h = 100)
	{
		// The cast throws InvalidCastException if the object's transform is not a RectTransform;
		// with no sizes given, the rect is 100 by 100.
		var rt = (RectTransform)go.transform;
		rt.sizeDelta = new Vector2(w, h);
		return rt;
	}

	// An ad slot of the in-app ad system: tinted until an ad is ready (none ever is here).
	static IAS_HandlerCanvas AdSlot(string name, Transform parent)
	{
		var image = Kit.Image(name, parent);
		image.color = new Color(0.5f, 0.5f, 0.5f, 1f);
		return image.gameObject.AddComponent<IAS_HandlerCanvas>();
	}

	static void BuildBoot()
	{
		var root = Kit.Panel("Loading");
		var plain = Kit.Panel("LoadingScreen", root.transform, false);
		var loading = Kit.Add<LoadingView>(plain, "_loadingText", Kit.Text("LoadingText", plain.transform), "_loadingProgbar", Kit.Slider("LoadingBar", plain.transform));
		var g = Kit.Panel("GameLoadingScreen", root.transform, false).transform;
		// The game loading screen also shows totals, best speed and bonuses found, plus a rank
		// image chosen from the 24 RankSprites; its banner point is 320 by 50, the standard mobile
		// banner size.
		var gameLoading = Kit.Add<GameLoadingView>(g.gameObject, "_loadingText", Kit.Text("GameLoadingText", g), "_loadingProgbar", Kit.Slider("GameLoadingBar", g),
			"_admobBanerPoint", Rect(Kit.Panel("AdBannerPoint", g), 320, 50), "_money", Kit.Text("TotalMoney", g), "_distance", Kit.Text("TotalDistance", g),
			"_maxSpeed", Kit.Text("BestSpeed", g), "_bonusCollected", Kit.Text("BonusFound", g), "_rankImage", Kit.Image("RankImage", g), "_rankSprites", RankSprites);
		Kit.Add<LoadingController>(root, "_loadingView", loading, "_gameLoadingView", gameLoading);
	}

	static void BuildData()
	{
		// Game keeps this root across loads (DontDestroyOnLoad), and with it every service below.
		var root = Kit.Panel("Data");
		var t = root.transform;
		// Game gets a 320 by 50 ad point and two new materials named CarPaint and CarTrim.
		Kit.Add<Game>(root, "_adTransform", Rect(Kit.Panel("AdPoint", t), 320, 50),
			"_materials", new[] { new Material { name = "CarPaint" }, new Material { name = "CarTrim" } });

		var iab = Kit.Obj("IAB", t).AddComponent<IAB_Manager>();
		iab.storeConfigs.Add(new IABStoreConfig { store = IAB_Manager.IABStores.Google, publicKey = "MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAmadeUpKeyForPoliceCity" });
		// Three money packs at rising prices, and two one-off packs whose second value is 0.
		iab.itemList.AddRange(new[] { new Pack("money1", 5000, "$0.99"), new Pack("money2", 20000, "$2.99"), new Pack("money3", 60000, "$6.99"),
			new Pack("unlimitedfuel", 0, "$1.99"), new Pack("removeadverts", 0, "$0.99") });
		// Each pack's Google SKU is built from its Id, so an Id of money1 becomes
		// com.example.policecity.money1.
		foreach (var pack in iab.itemList)
			pack.storeSKUs.Add(new IABItemStoreInfo { store = IAB_Manager.IABStores.Google, sku = "com.example.policecity." + pack.Id });

		var popups = Kit.Panel("Popups", t);
		var layer = Kit.Image("PopupLayer", popups.transform);
		// A disabled Image neither draws nor catches clicks, so the layer stays out of the way
		// until it is enabled.
		layer.enabled = false;
		Kit.Add<PopupsManager>(popups, "_container", (RectTransform)layer.transform, "_popupView", _popup, "_dialogPopupView", _dialog);

		var pre = Kit.Obj("PreClose", t);
		var v = Kit.Panel("QuitPrompt", pre.transform, false).transform;
		Kit.Text("QuitText", v, "Do you really want to quit?");
		// The quit prompt's three buttons and three ad slots all go to one PreCloseView, which the
		// controller on PreClose receives.
		var view = Kit.Add<PreCloseView>(v.gameObject, "_yes", Kit.Button("QuitYes", v, null, "YES"), "_no", Kit.Button("QuitNo", v, null, "NO"),
			"_rate", Kit.Button("QuitRate", v, null, "RATE US"), "_adHandler1", AdSlot("QuitAd1", v), "_adHandler2", AdSlot("QuitAd2", v), "_adHandler3", AdSlot("QuitAd3", v));
		Kit.Add<PreCloseController>(pre, "_preCloseView", view);

		Kit.Obj("AdMob", t).AddComponent<AdMob_Manager>();
		Kit.Obj("Analytics", t).AddComponent<GoogleAnalytics>();
		Kit.Obj("OneSignal", t).AddComponent<OneSignalManager>();
	}

	static void BuildLobby()
	{
		var lobby = Kit.Obj("Lobby");
		// The state, menu, settings, garage and shop controllers all sit on the one Lobby object;
		// state, garage and shop are set with _dontDestroyOnLoad false.
		var state = Kit.Add<LobbyStateController>(lobby, "_dontDestroyOnLoad", false);
		var menu = lobby.AddComponent<MenuController>();
		var settings = lobby.AddComponent<SettingsController>();
		var garage = Kit.Add<GarageContoller>(lobby, "_dontDestroyOnLoad", false);
		var shop = Kit.Add<ShopController>(lobby, "_dontDestroyOnLoad", false);
		// The state controller is wired to garage, menu and settings; the shop is not wired to it.
		Kit.Set(state, "_garageController", garage);
		Kit.Set(state, "_menuController", menu);
		Kit.Set(state, "_settingsController", settings);

		// Menu
		var m = Kit.Panel("Menu").transform;
		Kit.Text("Title", m, "POLICE CITY");
		Kit.Button("Play", m, menu.Play, "PLAY");
		Kit.Button("Settings", m, menu.GoToSettings, "SETTINGS");
		Kit.Button("Rate", m, menu.Rate, "RATE");
		// MenuView gets a Canvas added to the menu panel itself.
		Kit.Set(menu, "_menuView", Kit.Add<MenuView>(m.gameObject, "_canvas", m.gameObject.AddComponent<Canvas>()));
		Kit.Set(menu, "_iasHandler", AdSlot("MenuAd", m));

		// Settings: a quality toggle acts only when turned on (the choice reloads the scene); the chosen one can't be turned off.
		var s = Kit.Panel("SettingsScreen", null, false).transform;
		Kit.Text("SettingsTitle", s, "SETTINGS: sounds, quality");
		// Declared first so the callback can capture the variable; the callback reads it when the
		// toggle fires, after Kit.Toggle has returned and the assignment has run.
		Toggle sounds = null;
		sounds = Kit.Toggle("Sounds", s, on => settings.OnSoundsToggled(sounds));
		var qualities = new Toggle[3];
		string[] names = { "Low", "Medium", "High" };
		for (int i = 0; i < 3; i++)
		{
			// A fresh copy on each pass is needed because the lambdas capture variables, and in a
			// for loop they would all share i, which ends at 3.
			int q = i;
			qualities[i] = Kit.Toggle(names[i], s, on =>
			{
				// For example, with MEDIUM stored, turning Medium off (q is 1) turns it straight
				// back on, while turning Low off leaves it off.
				if (on) settings.SetQuality(q);
				else if ((int)Game.Instance.PlayerData.GraphicsQuality == q) qualities[q].isOn = true;
			});
		}
		Kit.Button("Back", s, settings.GoToMenu, "BACK");
		Kit.Set(settings, "_settingsView", Kit.Add<SettingsView>(s.gameObject, "_sounds", sounds, "_qualities", qualities));

		// Garage: the world (car spot, selection, camera, probes, lights) and its canvas, hidden until Play.
		var spot = Kit.Obj("CarSpot", new Vector3(0, 0, 0));
		// The selection lists every police car in Specs order and spawns the chosen one at
		// CarSpot, the world origin.
		var selection = Kit.Add<RCC_CarSelectionExample>(Kit.Obj("CarSelection"), "selectableVehicles", PoliceCars.ToList(), "spawnPosition", spot.transform);
		var camera = Kit.Obj("GarageCamera", new Vector3(0, 2, -8));
		camera.AddComponent<Camera>();
		var zoom = camera.AddComponent<RCC_CameraCarSelection>();
		var lights = new[] { "GarageLightLeft", "GarageLightRight" }.Select(n => Kit.Obj(n).AddComponent<Light>()).ToArray();

		var gv = Kit.Panel("Garage");
		var canvas = gv.AddComponent<Canvas>();
		canvas.enabled = false;
		var ui = Kit.Panel("GarageUI", gv.transform).transform;
		Kit.Text("Garage", ui, "GARAGE");
		var money = Kit.Text("Money", ui);
		// One caption and one bar image per stat, in the order Acceleration, Speed, Handling,
		// which the view fields below pick by index 0 to 2.
		var bars = new[] { "Acceleration", "Speed", "Handling" }.Select(n => (text: Kit.Text(n, ui), bar: Kit.Image(n + "Bar", ui))).ToArray();
		var locked = Kit.Image("Locked", ui);
		locked.enabled = false;
		// One indicator image per car, which makes five, one for each Specs row.
		var indicators = PoliceCars.Select((c, i) => Kit.Image("Indicator" + i, ui)).ToArray();
		Kit.Button("Previous", ui, garage.PreviousCar, "<");
		Kit.Button("Next", ui, garage.NextCar, ">");
		// The SELECT button goes to the view as its _playButton.
		var select = Kit.Button("Select", ui, garage.SelectCar, "SELECT");
		var buy = Kit.Panel("BuyPanel", ui, false).transform;
		var price = Kit.Text("Price", buy);
		Kit.Button("Buy", buy, garage.BuyCar, "BUY");
		Kit.Button("Shop", ui, () => shop.ShowShopView(), "SHOP");
		Kit.Button("Back", ui, garage.BackToMenu, "BACK");
		var view = Kit.Add<GarageView>(gv, "_canvas", canvas, "_carSelectionssIndicators", indicators, "_lockedImage", locked, "_playButton", select,
			"_selectedIndicatorSprite", Kit.Sprite("IndicatorOn"), "_notSelectedIndicatorSprite", Kit.Sprite("IndicatorOff"), "_moneyText", money,
			"_carAccelerationValueText", bars[0].text, "_carSpeedValueText", bars[1].text, "_carHandlingValueText", bars[2].text,
			"_carAccelerationValueImage", bars[0].bar, "_carSpeedValueImage", bars[1].bar, "_carHandlingValueImage", bars[2].bar,
			"_buyCarPanel", buy.gameObject, "_carPriceText", price, "_reflectionProbe", Kit.Obj("GarageReflectionProbe").AddComponent<ReflectionProbe>(),
			"_lightProbeGroup", Kit.Obj("GarageLightProbes").AddComponent<LightProbeGroup>(), "_highGraphicsLights", lights);
		Kit.Set(garage, "_rccCarSelection", selection);
		Kit.Set(garage, "_garageView", view);
		Kit.Set(garage, "_cameraCarSelection", zoom);
		Kit.Set(garage, "_policeCars", PoliceCars);

		// Shop: opened from the garage (Shop, or Buy when short of money); hides the garage UI while open.
		var sh = Kit.Panel("ShopScreen", null, false).transform;
		Kit.Text("ShopTitle", sh, "SHOP");
		var panel = Kit.Panel("ShopPanel", sh);
		var items = Kit.Panel("ShopItems", panel.transform);
		var info = Kit.Panel("ShopInfo", sh);
		Kit.Text("ShopNote", info.transform, "Any purchase also removes the ads");
		Kit.Button("Close", sh, shop.HideShopView, "CLOSE");
		// The item list sits inside a 1000 by 400 panel, and the three item prefabs built in
		// Register are handed to the view.
		var shopView = Kit.Add<ShopView>(sh.gameObject, "_panel", Rect(panel, 1000, 400), "_itemsContainer", (RectTransform)items.transform,
			"_shopItemMoneyPrefab", _moneyItem, "_shopItemRemoveAdsPrefab", _adsItem, "_shopItemUnlimitedFuelPrefab", _fuelItem, "_infoContainer", info);
		Kit.Set(shop, "_shopView", shopView);
		Kit.Set(shop, "_garageObjects", ui.gameObject);
	}
}

// Names a shop item after its pack (e.g. button "BuyMoney1", texts "Money1Amount", "Money1Price"),
// so that each item can be told apart and tapped by name.
class ShopItemNames : MonoBehaviour
{
	void Start()
	{
		var pack = GetComponent<ShopItem>().Pack;
		// Without a pack, the prefab's names stay as they were built.
		if (pack == null) return;
		string title = char.ToUpperInvariant(pack.Id[0]) + pack.Id.Substring(1);
		name = title + "Pack";
		// Inactive children count too; a text inside a button, such as the buy button's label,
		// keeps its name, so only the item's own texts get the prefix.
		foreach (var t in GetComponentsInChildren<TextMeshProUGUI>(true))
			if (t.GetComponentInParent<Button>() == null) t.name = title + t.name;
		// This is the first Button found, which in an item built by Item is its single buy button.
		GetComponentInChildren<Button>(true).name = "Buy" + title;
	}
}
