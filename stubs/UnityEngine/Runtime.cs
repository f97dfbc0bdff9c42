// Stand-in for the Unity engine (UnityEngine): Time, Debug, Application, PlayerPrefs, Input, Screen and device info.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Time advances by the fixed EngineHost.Step each frame, and deltaTime and time are scaled by
	/// timeScale but realtimeSinceStartup is not, so no value follows the wall clock as it does in
	/// Unity. Input shows the keys and mouse state queued by the host from BeginFrame until
	/// EndFrame.
	/// </summary>
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		/// <summary>
		/// Unity smooths this value over several frames; here it is just deltaTime.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		internal static void Advance() { frameCount++; deltaTime = EngineHost.Step * timeScale; time += deltaTime; realtimeSinceStartup += EngineHost.Step; }
		internal static void Reset() { time = deltaTime = realtimeSinceStartup = 0; frameCount = 0; timeScale = 1f; }
	}

	public static class Debug
	{
		/// <summary>
		/// Log and LogWarning print nothing here, unlike Unity; only errors and exceptions reach
		/// EngineHost.Print.
		/// </summary>
		public static void Log(object message) { }
		public static void LogWarning(object message) { }
		public static void LogError(object message) { EngineHost.Print?.Invoke("Error: " + message); }
		public static void LogException(Exception exception) { EngineHost.Print?.Invoke(exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace); }
	}


	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = Hugarian
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Always English here; Unity reports the language of the device.
		/// </summary>
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

		public static void LoadLevel(string name)
		{
			if (!CanStreamedLevelBeLoaded(name)) { Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings."); return; }
			// as in Unity, the level loads at the end of the frame, also when called from a host command
			Engine.pendingLoads.Add(new AsyncOperation { level = name });
		}
		public static AsyncOperation LoadLevelAsync(string name)
		{
			var op = new AsyncOperation { level = name };
			if (!CanStreamedLevelBeLoaded(name)) { Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings."); op.isDone = true; return op; }
			Engine.pendingLoads.Add(op);
			return op;
		}
		public static bool CanStreamedLevelBeLoaded(string levelName) { return EngineHost.SceneExists == null ? EngineHost.SceneBuilder != null : EngineHost.SceneExists(levelName); }
		public static void Quit() { PlayerPrefs.Save(); EngineHost.QuitRequested = true; }
		public static void OpenURL(string url) { EngineHost.Print?.Invoke("OpenURL: " + url); }
		public static void ExternalEval(string script) { }
	}

	// Keys persist as JSON in GAME_DATA_DIR/playerprefs.json on Save (and on Quit), as the device would keep them.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> data;
		internal static string Dir { get { var d = Environment.GetEnvironmentVariable("GAME_DATA_DIR"); return string.IsNullOrEmpty(d) ? Path.GetFullPath(".gamedata") : d; } }
		static string FilePath { get { return Path.Combine(Dir, "playerprefs.json"); } }
		static Dictionary<string, object> D { get { if (data == null) Load(); return data; } }

		internal static void Load()
		{
			data = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) return;
			using (var doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
				foreach (var p in doc.RootElement.EnumerateObject())
				{
					var v = p.Value;
					// each value is stored as [type, value]: "i" int, "f" float, "s" string
					string t = v[0].GetString();
					data[p.Name] = t == "i" ? v[1].GetInt32() : t == "f" ? v[1].GetSingle() : (object)v[1].GetString();
				}
		}
		public static void Save()
		{
			Directory.CreateDirectory(Dir);
			var o = D.ToDictionary(kv => kv.Key, kv => new object[] { kv.Value is int ? "i" : kv.Value is float ? "f" : "s", kv.Value });
			File.WriteAllText(FilePath, JsonSerializer.Serialize(o));
		}
		public static bool HasKey(string key) { return D.ContainsKey(key); }
		public static void DeleteKey(string key) { D.Remove(key); }
		public static void DeleteAll() { D.Clear(); }
		public static void SetInt(string key, int value) { D[key] = value; }
		public static void SetFloat(string key, float value) { D[key] = value; }
		public static void SetString(string key, string value) { D[key] = value ?? ""; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return D.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return D.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return D.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static bool pendingMouse;
		static bool mouse, mouseDown;

		public static Vector3 mousePosition { get; internal set; }
		public static bool simulateMouseWithTouches { get; set; } = true;
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		/// <summary>
		/// A key is seen only in the one frame after it was queued, because EndFrame clears it, so
		/// GetKey acts like GetKeyDown rather than staying true while the key is held, as in Unity.
		/// </summary>
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetMouseButton(int button) { return button == 0 && mouse; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

		internal static void BeginFrame()
		{
			keys.Clear(); keys.UnionWith(pendingKeys); pendingKeys.Clear();
			mouseDown = pendingMouse && !mouse; mouse = pendingMouse;
		}
		internal static void EndFrame() { keys.Clear(); mouseDown = false; }
		internal static void Reset() { pendingKeys.Clear(); keys.Clear(); pendingMouse = mouse = mouseDown = false; mousePosition = Vector3.zero; }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319,
		Mouse0 = 323, Mouse1 = 324
	}


	public static class Screen
	{
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
		public static float dpi { get { return 320f; } }
	}


	public static class SystemInfo
	{
		public static int systemMemorySize { get { return 2048; } }
	}
}
