// Stand-in for Unity's scene manager, resources, application, player prefs and settings (Unity is a
// host engine that is not rebuilt). Scenes and resources are filled by the host: a scene is a
// builder that makes its objects in code, as a scene file would hold them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	/// <summary>
	/// A class here, so Scenes are equal only as the same instance, and GetSceneByName makes a new
	/// one for a name that is not loaded; Unity's Scene is a struct compared by handle.
	/// </summary>
	public class Scene
	{
		public string name { get; internal set; }
		public bool isLoaded { get; internal set; }
		public bool IsValid() { return isLoaded; }
	}

	public static class SceneManager
	{
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly List<Scene> loaded = new List<Scene>();
		static readonly List<AsyncOperation> queue = new List<AsyncOperation>();
		static Scene active, building;
		internal static readonly Scene Kept = new Scene { name = "DontDestroyOnLoad", isLoaded = true };

		// Where a new object goes: the scene being built, else the active one.
		internal static Scene Target { get { return building ?? active; } }

		public static void Register(string name, Action builder) { builders[name] = builder; }

		public static Scene GetActiveScene() { return active ?? new Scene(); }
		public static Scene GetSceneByName(string name) { return loaded.FirstOrDefault(s => s.name == name) ?? new Scene { name = name }; }
		public static bool SetActiveScene(Scene scene)
		{
			if (!loaded.Contains(scene)) return false;
			active = scene;
			return true;
		}

		public static void LoadScene(string name) { LoadScene(name, LoadSceneMode.Single); }
		/// <summary>
		/// Loads at once, within this call, unlike Unity, where LoadScene finishes in the next
		/// frame.
		/// </summary>
		public static void LoadScene(string name, LoadSceneMode mode) { Load(name, mode); }

		public static AsyncOperation LoadSceneAsync(string name) { return LoadSceneAsync(name, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
		{
			var op = new AsyncOperation { scene = name, mode = mode };
			queue.Add(op);
			return op;
		}

		// An async load takes a few frames to reach 0.9, then waits for allowSceneActivation.
		internal static void Process()
		{
			foreach (var op in queue.ToList())
			{
				op.progress = Mathf.Min(0.9f, op.progress + 0.3f);
				if (op.progress < 0.9f || !op.allowSceneActivation) continue;
				queue.Remove(op);
				Load(op.scene, op.mode);
				op.progress = 1f;
				op.isDone = true;
			}
		}

		static void Load(string name, LoadSceneMode mode)
		{
			Action builder;
			if (!builders.TryGetValue(name, out builder))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			if (mode == LoadSceneMode.Single)
			{
				foreach (var go in Engine.objects.Where(g => (object)g.transform.parent == null && !g.prefab && g.scene != Kept).ToList())
					Engine.DestroyNow(go);
				loaded.Clear();
			}
			var scene = new Scene { name = name, isLoaded = true };
			loaded.Add(scene);
			if (mode == LoadSceneMode.Single || active == null) active = scene;
			building = scene;
			try { Engine.Build(builder); }
			finally { building = null; }
		}

		internal static void Clear()
		{
			builders.Clear(); loaded.Clear(); queue.Clear();
			active = building = null;
		}
	}
}

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal string scene;
		internal SceneManagement.LoadSceneMode mode;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
		public bool allowSceneActivation = true;
	}

	public static class Resources
	{
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		// The host registers each prefab under the path the game loads it by.
		public static void Register(string path, GameObject prefab)
		{
			Engine.Prefab(prefab);
			prefabs[path] = prefab;
		}
		public static T Load<T>(string path) where T : Object
		{
			GameObject go;
			if (!prefabs.TryGetValue(path, out go)) return null;
			return go as T ?? go.GetComponent<T>();
		}
		internal static void Clear() { prefabs.Clear(); }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		static string _dataPath = Path.Combine(Path.GetTempPath(), "police-city-data");
		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(_dataPath); return _dataPath; }
			set { _dataPath = value; }
		}
		public static int targetFrameRate;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string identifier = "com.example.policecity";
		public static readonly List<string> OpenedUrls = new List<string>();
		public static bool QuitRequested { get; private set; }
		/// <summary>
		/// Records and logs the link instead of opening it, and Quit only sets a flag and logs,
		/// unlike Unity.
		/// </summary>
		public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("Application.OpenURL: " + url); }
		public static void Quit() { QuitRequested = true; Debug.Log("Application.Quit"); }
		internal static void Clear() { OpenedUrls.Clear(); QuitRequested = false; }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Held in memory only and lost when the process ends, unlike Unity, which saves them to
		/// disk.
		/// </summary>
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static string GetString(string key, string defaultValue = "") { object v; return values.TryGetValue(key, out v) ? (string)v : defaultValue; }
		public static void SetString(string key, string value) { values[key] = value; }
		internal static void Clear() { values.Clear(); }
	}

	public static class QualitySettings
	{
		static int _level = 4;
		public static void SetQualityLevel(int index) { _level = index; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { _level = index; }
		public static int GetQualityLevel() { return _level; }
		internal static void Clear() { _level = 4; }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public static class LayerMask
	{
		static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "MiniMap" };
		public static int NameToLayer(string name) { return Array.IndexOf(layers, name); }
	}
}
