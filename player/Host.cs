// The host's part that Unity plays in the real game: it registers the scenes and prefabs, boots
// the first scene, runs frames, and carries out typed commands in place of taps and steering.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
	static Transform _follow;
	static float _followDistance;

	public static RCC_CarControllerV3 Car { get { return RCC_SceneManager.Instance.activePlayerVehicle; } }

	// Resets the world, registers everything, loads the boot scene and plays until the first
	// loading screen closes. `beforeStart` may change the scenes' data first.
	public static string Boot(string dataPath, Action beforeStart = null)
	{
		Engine.Reset();
		_follow = null;
		UnityEngine.Random.seed = 7;
		Application.persistentDataPath = dataPath;
		LobbyScenes.Register();
		GameScene.Register();
		if (beforeStart != null) beforeStart();
		UnityEngine.SceneManagement.SceneManager.LoadScene("Boot");
		for (int i = 0; i < 600 && (LoadingController.Instance == null || Engine.Exceptions.Count > 0 || LoadingController.Instance.IsLoading || i < 2); i++)
		{
			Step();
			if (Engine.Exceptions.Count > 0) break;
		}
		return Drain() + Screen();
	}

	static void Step()
	{
		if (_follow && Car)
		{
			Vector3 back = _follow.position - _follow.forward * _followDistance;
			Car.transform.position = back;
			Car.transform.rotation = _follow.rotation;
		}
		else _follow = null;
		Engine.Frame();
	}

	static void Frames(float seconds)
	{
		int n = Math.Max(1, (int)Math.Round(seconds / Engine.FrameTime));
		for (int i = 0; i < n; i++) Step();
	}

	// Carries out one typed command and returns what it printed.
	public static string Execute(string line)
	{
		var parts = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0) return "";
		string arg = parts.Length > 1 ? parts[1] : null;
		string result = "";
		float number;
		switch (parts[0].ToLowerInvariant())
		{
			case "screen":
				Frames(0);
				return Drain() + Screen();
			case "click":
			case "toggle":
				if (LoadingController.Instance != null && LoadingController.Instance.IsLoading) return "The loading screen is up\n";
				break;
		}
		switch (parts[0].ToLowerInvariant())
		{
			case "click":
				var button = Find<Button>(arg, b => Shown(b));
				if (button == null) return "No button " + arg + " on screen\n";
				if (!button.Click()) result = arg + " can't be clicked now\n";
				Frames(0.2f);
				break;
			case "toggle":
				var toggle = Find<Toggle>(arg, t => Shown(t));
				if (toggle == null) return "No toggle " + arg + " on screen\n";
				if (!toggle.Click()) result = arg + " can't be toggled now\n";
				Frames(0.2f);
				break;
			case "key":
				KeyCode key;
				if (arg == null || !Enum.TryParse(arg, true, out key)) return "Unknown key " + arg + "\n";
				Input.Press(key);
				Frames(0.1f);
				break;
			case "wait":
				if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) return "wait SECONDS\n";
				Frames(number);
				break;
			case "drive":
				if (!Car) return "No car to drive\n";
				if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out number)) return "drive KMH\n";
				_follow = null;
				Car.wantedSpeed = number;
				Frames(0.1f);
				break;
			case "goto":
			case "follow":
				if (!Car) return "No car to move\n";
				var target = Find<Transform>(arg, t => t.gameObject.activeInHierarchy && t.root != Car.transform);
				if (target == null) return "Nothing called " + arg + "\n";
				Car.wantedSpeed = 0;
				Car.rigid.velocity = Vector3.zero;
				_follow = target;
				_followDistance = parts.Length > 2 && float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : 0;
				Frames(0.1f);
				if (parts[0] == "goto") _follow = null;
				break;
			default:
				return "Unknown command " + parts[0] + " (screen, click NAME, toggle NAME, key NAME, wait SECONDS, drive KMH, goto NAME, follow NAME [METRES], quit)\n";
		}
		return result + Drain();
	}

	// The object called NAME (or whose name starts with it), the one nearest the car first.
	static T Find<T>(string name, Func<T, bool> usable) where T : Component
	{
		if (name == null) return null;
		var all = Engine.LiveObjects<T>().Where(usable).ToList();
		var named = all.Where(c => c.name.Equals(name, StringComparison.OrdinalIgnoreCase)).ToList();
		if (named.Count == 0) named = all.Where(c => c.name.StartsWith(name, StringComparison.OrdinalIgnoreCase)).ToList();
		Vector3 from = Car ? Car.transform.position : Vector3.zero;
		return named.OrderBy(c => Vector3.Distance(c.transform.position, from)).FirstOrDefault();
	}

	// On screen: active, enabled, and under no disabled canvas.
	static bool Shown(Behaviour c)
	{
		if (!c.isActiveAndEnabled) return false;
		for (Transform t = c.transform; t != null; t = t.parent)
			if (t.GetComponents<Canvas>().Any(canvas => !canvas.enabled)) return false;
		return true;
	}

	// What the game logged since the last command.
	static string Drain()
	{
		var text = new StringBuilder();
		foreach (var line in Debug.Logged) text.AppendLine(line);
		Debug.Logged.Clear();
		return text.ToString();
	}

	// Every active text, button and toggle, then the images, the car and the world.
	public static string Screen()
	{
		var text = new StringBuilder("--- screen ---\n");
		foreach (var t in Engine.LiveObjects<TextMeshProUGUI>().Where(t => Shown(t) && !string.IsNullOrEmpty(t.text) && t.GetComponentInParent<Button>() == null))
			text.AppendLine(t.name + ": " + t.text.Replace("\n", " | "));
		foreach (var b in Engine.LiveObjects<Button>().Where(b => Shown(b)))
		{
			var label = b.GetComponentInChildren<TextMeshProUGUI>();
			text.AppendLine("[" + b.name + "]" + (label != null && label.text != "" ? " " + label.text : "") + (b.interactable ? "" : " (disabled)") + (b.image ? Colour(b.image.color) : ""));
		}
		foreach (var t in Engine.LiveObjects<Toggle>().Where(t => Shown(t)))
			text.AppendLine("(" + (t.isOn ? "x" : " ") + ") " + t.name);
		// Images as {Name}: a button's own background is left to its button line.
		foreach (var i in Engine.LiveObjects<Image>().Where(i => Shown(i) && i.GetComponent<Button>() == null))
			text.AppendLine("{" + i.name + "}" + (i.sprite ? " " + i.sprite.name : "") + (i.fillAmount < 1 ? string.Format(CultureInfo.InvariantCulture, " fill {0:0.00}", i.fillAmount) : "") + Colour(i.color));
		foreach (var r in Engine.LiveObjects<RawImage>().Where(r => Shown(r)))
			text.AppendLine("{" + r.name + "} " + r.rectTransform.sizeDelta.x + "x" + r.rectTransform.sizeDelta.y + Colour(r.color));
		if (Car && Car.gameObject.activeInHierarchy)
			text.AppendLine(string.Format(CultureInfo.InvariantCulture, "car: {0:0} km/h, fuel {1:0.0}/{2:0}, at {3}", Car.speed, Car.fuelTank, Car.fuelTankCapacity, Car.transform.position));
		return text.Append(World()).ToString();
	}

	static string Colour(Color c)
	{
		Color32 c32 = c;
		return c == Color.white ? "" : string.Format(" colour #{0:X2}{1:X2}{2:X2}{3:X2}", c32.r, c32.g, c32.b, c32.a);
	}

	// The world's line: the car's siren, the sounds playing, the traffic and the crowds shown.
	static string World()
	{
		var parts = new List<string>();
		var siren = Car ? Car.GetComponent<RCC_PoliceSiren>() : null;
		if (siren) parts.Add("siren " + (siren.sirenMode == RCC_PoliceSiren.SirenMode.On ? "on" : "off"));
		var sounds = Engine.LiveObjects<AudioSource>().Where(a => a.isPlaying).Select(a => a.clip ? a.clip.name : a.name).ToList();
		parts.Add("sounds " + (sounds.Count > 0 ? string.Join(", ", sounds) : "none"));
		if (Car) parts.Add("traffic " + TrafficLaneManager.Instance.TotalAIVehicles);
		var field = typeof(PopulationController).GetField("_populations", BindingFlags.Instance | BindingFlags.NonPublic);
		var populations = Engine.LiveObjects<PopulationController>().ToList();
		var crowds = populations.SelectMany(p => (Population[])field.GetValue(p)).Where(p => p.People.activeInHierarchy).Select(p => p.People.name).ToList();
		if (populations.Count > 0) parts.Add("crowds " + (crowds.Count > 0 ? string.Join(", ", crowds) : "none"));
		return "world: " + string.Join("; ", parts) + "\n";
	}
}
