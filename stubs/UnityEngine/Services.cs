// Stand-in for the Unity engine (UnityEngine): clock, input, screen, host page, saved data, log, resources
// and web requests, written for this project from what its scripts call. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>Simulated time: each frame is 1/60 s of real time, scaled by timeScale for game time.</summary>
	public static class Time
	{
		internal const float unscaledDeltaTime = 1f / 60f;
		static float sScale = 1f, sFixed = 0.02f;

		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale { get { return sScale; } set { sScale = Math.Max(0f, value); } }
		/// <summary>Kept above zero, so a stopped clock runs no fixed steps rather than endless ones.</summary>
		public static float fixedDeltaTime { get { return sFixed; } set { sFixed = Math.Max(0.0001f, value); } }

		internal static void BeginFrame()
		{
			deltaTime = unscaledDeltaTime * sScale;
			time += deltaTime;
			realtimeSinceStartup += unscaledDeltaTime;
		}

		internal static void Reset()
		{
			sScale = 1f;
			sFixed = 0.02f;
			deltaTime = time = realtimeSinceStartup = 0f;
		}
	}

	public enum KeyCode { Space = 32 }

	/// <summary>Keys and mouse button 0 as the host feeds them; a press or release is seen for one frame.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> sHeld = new HashSet<KeyCode>(), sPressed = new HashSet<KeyCode>();
		static bool sMouseHeld, sMouseDown, sMouseUp;

		public static Vector3 mousePosition { get; private set; }
		public static bool GetKey(KeyCode key) => sHeld.Contains(key);
		public static bool GetKeyDown(KeyCode key) => sPressed.Contains(key);
		public static bool GetMouseButtonDown(int button) => button == 0 && sMouseDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && sMouseUp;

		internal static void SetKey(KeyCode key, bool down)
		{
			if (!down) sHeld.Remove(key);
			else if (sHeld.Add(key)) sPressed.Add(key);
		}

		internal static void SetMouse(Vector3 position, bool? down)
		{
			mousePosition = position;
			if (down == true && !sMouseHeld) sMouseHeld = sMouseDown = true;
			else if (down == false && sMouseHeld) { sMouseHeld = false; sMouseUp = true; }
		}

		internal static void EndFrame()
		{
			sPressed.Clear();
			sMouseDown = sMouseUp = false;
		}

		internal static void Reset()
		{
			EndFrame();
			sHeld.Clear();
			sMouseHeld = false;
			mousePosition = Vector3.zero;
		}
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 640;
		public static int height { get; internal set; } = 480;
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; }

		/// <summary>The folder named by the GAME_DATA_DIR setting, else one under the user's local data.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "game-saves");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void LoadLevel(int index) => Engine.RequestLevel(index);
		public static void LoadLevel(string name) => Engine.RequestLevel(name);
		public static bool CanStreamedLevelBeLoaded(int index) => Engine.HasLevel(index);

		/// <summary>There is no host page here: the call is written out.</summary>
		public static void ExternalCall(string functionName, params object[] args) =>
			Engine.Out.WriteLine("Host page call: " + functionName + "(" + string.Join(", ", args.Select(Format)) + ")");

		public static void ExternalEval(string script) => Engine.Out.WriteLine("Host page eval: " + script);

		static string Format(object arg) => arg is string s ? "\"" + s + "\"" : Convert.ToString(arg, CultureInfo.InvariantCulture);
	}

	/// <summary>Saved data, kept in a file under persistentDataPath and written by Save or on quitting.</summary>
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store sStore;
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		static Store Values
		{
			get
			{
				if (sStore == null)
					sStore = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
				return sStore;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) => Values.ints.TryGetValue(key, out int v) ? v : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Values.floats.TryGetValue(key, out float v) ? v : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.strings.TryGetValue(key, out string v) ? v : defaultValue;
		public static void SetInt(string key, int value) { Remove(key); Values.ints[key] = value; }
		public static void SetFloat(string key, float value) { Remove(key); Values.floats[key] = value; }
		public static void SetString(string key, string value) { Remove(key); Values.strings[key] = value; }
		public static void DeleteAll() => sStore = new Store();
		public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));

		static void Remove(string key)
		{
			Values.ints.Remove(key);
			Values.floats.Remove(key);
			Values.strings.Remove(key);
		}

		internal static void Forget() => sStore = null;
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Out.WriteLine(message);
		public static void LogWarning(object message) => Engine.Out.WriteLine("Warning: " + message);
		public static void LogError(object message) => Engine.Out.WriteLine("Error: " + message);
	}

	public sealed class TextAsset : Object
	{
		public byte[] bytes { get; }
		internal TextAsset(byte[] bytes) { this.bytes = bytes; }
	}

	/// <summary>
	/// Reads the Resources folder beside the build output: .xml and .txt give a TextAsset, .wav an
	/// AudioClip, .prefab a blank GameObject template; a missing path gives null.
	/// </summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> sLoaded = new Dictionary<string, Object>();
		static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path) => Find(path);
		public static Object Load(string path, Type type) => Find(path) is Object o && type.IsInstanceOfType(o) ? o : null;
		public static T Load<T>(string path) where T : Object => Find(path) as T;

		static Object Find(string path)
		{
			if (sLoaded.TryGetValue(path, out Object loaded)) return loaded;
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			string name = Path.GetFileName(path);
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, name + ".*").FirstOrDefault() : null;
			if (file == null) return null;
			byte[] data = File.ReadAllBytes(file);
			Object asset;
			switch (Path.GetExtension(file))
			{
				case ".xml": case ".txt": asset = new TextAsset(data); break;
				case ".wav": asset = new AudioClip(data); break;
				case ".prefab": asset = new GameObject(name, true); break;
				default: return null;
			}
			asset.name = name;
			return sLoaded[path] = asset;
		}

		internal static void Forget() => sLoaded.Clear();
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// Really requests its URL. While a request is open each frame takes its 1/60 s of real time, so
	/// game time and the download's time agree.
	/// </summary>
	public sealed class WWW
	{
		static readonly HttpClient sClient = new HttpClient();
		static readonly List<WWW> sOpen = new List<WWW>();
		readonly Task mTask;

		public string error { get; private set; }
		public byte[] bytes { get; private set; } = new byte[0];
		internal bool isDone => mTask.IsCompleted;

		public WWW(string url)
		{
			mTask = Fetch(url);
			sOpen.Add(this);
		}

		async Task Fetch(string url)
		{
			try
			{
				using (HttpResponseMessage response = await sClient.GetAsync(url).ConfigureAwait(false))
				{
					bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

		internal static void Pace()
		{
			sOpen.RemoveAll(w => w.isDone);
			if (sOpen.Count > 0) Thread.Sleep(TimeSpan.FromSeconds(Time.unscaledDeltaTime));
		}

		internal static void Forget() => sOpen.Clear();
	}
}
