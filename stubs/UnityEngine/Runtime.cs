// Stand-in for the Unity engine: Time, Input, Screen, QualitySettings, Application, PlayerPrefs, Debug and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// Every frame advances a fixed 1/30 s of game time, times timeScale, unlike Unity, where
		/// deltaTime follows the real time each frame took.
		/// </summary>
		const double FRAME = 1.0 / 30;
		internal static double now, unscaled;
		public static float time => (float)now;
		public static float deltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void Advance()
		{
			frameCount++;
			deltaTime = (float)FRAME * timeScale;
			now += FRAME * timeScale;
			unscaled += FRAME;
		}
		internal static void Reset() { now = unscaled = 0; deltaTime = 0; timeScale = 1f; frameCount = 0; }
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319, Mouse0 = 323, Mouse1, Mouse2
	}

	// The host simulates a finger: each Simulate call holds for the next frame only.
	public static class Input
	{
		static bool down, up, held;
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; private set; }
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;
		public static bool GetMouseButton(int button) => button == 0 && (held || down);
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
		public static int touchCount => down || up ? 1 : 0;
		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= touchCount) throw new ArgumentException("Index out of bounds.");
			return new Touch { fingerId = 0, position = mousePosition };
		}

		public static void SimulateMouseDown(Vector3 screen_pos) { mousePosition = screen_pos; down = held = true; }
		public static void SimulateMouseUp(Vector3 screen_pos) { mousePosition = screen_pos; up = true; held = false; }
		// Moves a finger held down between SimulateMouseDown and SimulateMouseUp (a drag).
		public static void SimulateMouseMove(Vector3 screen_pos) => mousePosition = screen_pos;
		public static void SimulateKeyDown(KeyCode key) => keys.Add(key);
		internal static void EndFrame() { down = up = false; keys.Clear(); }
		internal static void Reset() { EndFrame(); held = false; mousePosition = Vector3.zero; }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 1280 by 720 here, unlike Unity, which reports the real
		/// window or display resolution.
		/// </summary>
		public static int width => 1280;
		public static int height => 720;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}
	public static class SleepTimeout
	{
		public const int NeverSleep = -1, SystemSetting = -2;
	}
	public static class QualitySettings
	{
		static int level = 1;
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => level = index;
		public static int GetQualityLevel() => level;
	}

	public static class Application
	{
		public static void LoadLevel(string name) => Engine.LoadScene(name);
		public static AsyncOperation LoadLevelAsync(string name) => Engine.LoadSceneAsync(name);
		// OnApplicationQuit on every active behaviour, prefs saved; the host stops on Engine.QuitRequested.
		public static void Quit() => Engine.Quit();
		/// <summary>
		/// Only a log line is written here, unlike Unity, which saves the rendered frame as an
		/// image file.
		/// </summary>
		public static void CaptureScreenshot(string filename) => Debug.Log("Screenshot " + filename + " (a renderer would capture it here)");
	}

	// Kept in a key=value-per-line file (backslash escapes), loaded at first use and whenever FilePath is set.
	public static class PlayerPrefs
	{
		static string path = "playerprefs.txt";
		static Dictionary<string, string> data;
		public static string FilePath { get => path; set { path = value; data = Load(); } }
		static Dictionary<string, string> Data => data ??= Load();

		static Dictionary<string, string> Load()
		{
			var d = new Dictionary<string, string>();
			if (!File.Exists(path)) return d;
			foreach (string line in File.ReadAllLines(path))
			{
				var key = new StringBuilder();
				var sb = key;
				StringBuilder value = null;
				for (int i = 0; i < line.Length; i++)
				{
					char c = line[i];
					if (c == '\\' && i + 1 < line.Length) { c = line[++i]; sb.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c); }
					else if (c == '=' && value == null) sb = value = new StringBuilder();
					else sb.Append(c);
				}
				if (value != null) d[key.ToString()] = value.ToString();
			}
			return d;
		}
		static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("=", "\\=");

		public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out string v) ? v : defaultValue;
		public static void SetString(string key, string value) => Data[key] = value;
		public static bool HasKey(string key) => Data.ContainsKey(key);
		public static void DeleteAll() => Data.Clear();
		public static void Save()
		{
			var sb = new StringBuilder();
			foreach (KeyValuePair<string, string> p in Data) sb.Append(Esc(p.Key)).Append('=').Append(Esc(p.Value)).Append('\n');
			File.WriteAllText(path, sb.ToString());
		}
	}

	public static class Debug
	{
		// Errors and exceptions logged since the last Engine.Reset.
		public static int ErrorCount;
		public static void Log(object message) => Console.WriteLine(Text(message));
		public static void LogWarning(object message) => Console.WriteLine("WARNING: " + Text(message));
		public static void LogError(object message) { ErrorCount++; Console.WriteLine("ERROR: " + Text(message)); }
		public static void LogException(Exception exception) { ErrorCount++; Console.WriteLine("ERROR: " + exception); }
		static string Text(object m) => m?.ToString() ?? "Null";
	}

	// The stand-in ships no art: sprites and clips are blank placeholders named after the path's last part.
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			// Any path yields a blank sprite or clip here, even one with no asset behind it,
			// unlike Unity, which returns null when nothing is found at the path.
			if (typeof(T) == typeof(Sprite)) return new Sprite(name) as T;
			if (typeof(T) == typeof(AudioClip)) return new AudioClip(name, 1f) as T;
			return null;
		}
	}
}
