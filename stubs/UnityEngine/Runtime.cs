// Stand-in of the game engine's static services: Time, Screen, Application, Input, Debug,
// PlayerPrefs and the engine's enums. The host (Player) sets their state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXDashboardPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }
	public enum KeyCode { None, Backspace, Delete, Escape, Space, Return, UpArrow, DownArrow, LeftArrow, RightArrow, LeftShift, RightShift, LeftControl, RightControl, LeftCommand, RightCommand, Mouse0, Mouse1, Mouse2, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }
	public enum TextureFormat { ARGB32, RGBA32, RGB24 }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum LightShadows { None, Hard, Soft }
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	public enum ConfigurableJointMotion { Locked, Limited, Free }
	public enum AudioType { UNKNOWN, OGGVORBIS, MPEG, WAV }

	public static class Time
	{
		internal static float gameTime, frameDelta, fixedDelta = 0.02f;
		internal static bool inFixed;
		public static float timeScale = 1f;
		public static float time { get { return gameTime; } }
		public static float deltaTime { get { return inFixed ? fixedDelta : frameDelta; } }
		public static float fixedDeltaTime { get { return fixedDelta; } set { fixedDelta = value; } }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed numbers in this stub, whereas Unity's Screen.width and height are read-only and
		/// give the real window's size.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
		public static bool showCursor = true;
	}

	public static class Application
	{
		internal static string level = "", pendingLevel;
		public static string loadedLevelName { get { return level; } }
		public static void LoadLevel(string name) { pendingLevel = name; }
		/// <summary>
		/// Always LinuxPlayer in this stub, whereas Unity reports the platform the game runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Data"); } }
		public static string persistentDataPath
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile, Environment.SpecialFolderOption.DoNotVerify), ".config", "unity3d", "Pinball"); }
		}
		/// <summary>
		/// Only logs the address in this stub; Unity opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public static class Input
	{
		internal static readonly HashSet<string> held = new HashSet<string>(), before = new HashSet<string>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition;

		internal static string Name(KeyCode k)
		{
			switch (k)
			{
				case KeyCode.UpArrow: return "up";
				case KeyCode.DownArrow: return "down";
				case KeyCode.LeftArrow: return "left";
				case KeyCode.RightArrow: return "right";
				case KeyCode.LeftShift: return "left shift";
				case KeyCode.RightShift: return "right shift";
				case KeyCode.LeftControl: return "left ctrl";
				case KeyCode.RightControl: return "right ctrl";
				case KeyCode.LeftCommand: return "left cmd";
				case KeyCode.RightCommand: return "right cmd";
				case KeyCode.Mouse0: return "mouse 0";
				case KeyCode.Mouse1: return "mouse 1";
				case KeyCode.Mouse2: return "mouse 2";
				default: return k.ToString().ToLowerInvariant();
			}
		}

		/// <summary>
		/// An unknown key name gives false in this stub; Unity throws an ArgumentException.
		/// </summary>
		public static bool GetKey(string name) { return held.Contains(name); }
		public static bool GetKeyDown(string name) { return held.Contains(name) && !before.Contains(name); }
		public static bool GetKeyUp(string name) { return !held.Contains(name) && before.Contains(name); }
		public static bool GetKey(KeyCode k) { return GetKey(Name(k)); }
		public static bool GetKeyDown(KeyCode k) { return GetKeyDown(Name(k)); }
		public static bool GetKeyUp(KeyCode k) { return GetKeyUp(Name(k)); }
		public static bool GetMouseButton(int b) { return GetKey("mouse " + b); }
		public static bool GetMouseButtonDown(int b) { return GetKeyDown("mouse " + b); }
		public static bool GetMouseButtonUp(int b) { return GetKeyUp("mouse " + b); }
		public static bool anyKeyDown { get { return held.Any(k => !before.Contains(k)); } }
		/// <summary>
		/// An axis that is not set up gives 0 in this stub, whereas Unity throws an
		/// ArgumentException.
		/// </summary>
		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0f; }
	}

	public static class Debug
	{
		public static Action<string> logged = Console.WriteLine;
		public static void Log(object message) { logged(message == null ? "Null" : message.ToString()); }
	}

	// Kept in a file under the user's folder so values last between runs.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string File { get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile, Environment.SpecialFolderOption.DoNotVerify), ".config", "pinball-prefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (System.IO.File.Exists(File))
						foreach (string line in System.IO.File.ReadAllLines(File))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) values[line.Substring(0, tab)] = Uri.UnescapeDataString(line.Substring(tab + 1));
						}
				}
				return values;
			}
		}
		internal static void Reload() { values = null; }

		public static string GetString(string key, string defaultValue) { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static int GetInt(string key, int defaultValue) { int v; return int.TryParse(GetString(key, null), out v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue)
		{
			float v;
			return float.TryParse(GetString(key, null), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}
		public static void SetString(string key, string value) { Values[key] = value; }
		public static void SetInt(string key, int value) { SetString(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { SetString(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(File));
			System.IO.File.WriteAllLines(File, Values.Select(kv => kv.Key + "\t" + Uri.EscapeDataString(kv.Value)));
		}
	}
}
