// Stand-in for the Unity engine's Time, Screen, Input, Debug, Application, PlayerPrefs and AudioListener
// (stubs/UnityEngine). The host sets screen, keys and paths through these and EngineHost.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		private static readonly Stopwatch clock = Stopwatch.StartNew();
		private static float _deltaTime;
		private static bool _inFixedStep;

		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		/// <summary>
		/// Inside FixedUpdate this stub still gives the frame time, unlike Unity, where time read
		/// in FixedUpdate gives fixedTime.
		/// </summary>
		public static float time;
		public static float unscaledDeltaTime;
		public static int frameCount;

		// Inside FixedUpdate the frame delta is the fixed step, as in the engine.
		public static float deltaTime
		{
			get { return _inFixedStep ? fixedDeltaTime : _deltaTime; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)clock.Elapsed.TotalSeconds; }
		}

		internal static void ResetState()
		{
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
			time = unscaledDeltaTime = _deltaTime = 0f;
			frameCount = 0;
			_inFixedStep = false;
		}

		internal static void BeginFrame(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			_deltaTime = dt * timeScale;
			time += _deltaTime;
		}

		internal static void BeginFixedStep()
		{
			_inFixedStep = true;
		}

		internal static void EndFixedStep()
		{
			_inFixedStep = false;
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1080;
		public static int height { get; private set; } = 1920;

		/// <summary>
		/// The fullscreen argument is ignored in this stub, unlike Unity, which also switches the
		/// fullscreen mode.
		/// </summary>
		public static void SetResolution(int w, int h, bool fullscreen)
		{
			width = w;
			height = h;
		}
	}

	public enum KeyCode
	{
		UpArrow = 273,
		RightArrow = 275,
		LeftArrow = 276
	}

	public static class Input
	{
		private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static bool GetKey(KeyCode key)
		{
			return held.Contains(key);
		}

		public static float GetAxis(string axisName)
		{
			float v;
			// An axis that was never set gives 0 in this stub, unlike Unity, which throws an
			// ArgumentException for an axis not set up in the input manager.
			return axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		// Host side: keys and axes as the player holds them.
		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
			{
				held.Add(key);
			}
			else
			{
				held.Remove(key);
			}
		}

		public static void SetAxis(string axisName, float value)
		{
			axes[axisName] = value;
		}

		internal static void ResetState()
		{
			held.Clear();
			axes.Clear();
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			EngineHost.Write(Convert.ToString(message, CultureInfo.InvariantCulture));
		}

		public static void LogWarning(object message)
		{
			EngineHost.Write("Warning: " + message);
		}

		public static void LogError(object message)
		{
			EngineHost.Write("Error: " + message);
		}

		public static void LogError(object message, Object context)
		{
			// The context object is ignored in this stub; Unity uses it to point at that object in
			// the editor.
			LogError(message);
		}

		public static void LogException(Exception exception)
		{
			EngineHost.Write("Exception: " + exception);
		}

		public static void DrawLine(Vector3 start, Vector3 end)
		{
			// Lines are drawn only in the editor's scene view.
		}
	}

	public static class Application
	{
		public static string persistentDataPath = ".";
		public static string dataPath = ".";

		public static void OpenURL(string url)
		{
			// The URL is only written to the host output in this stub; Unity opens it with the
			// system's default handler.
			EngineHost.Write("OpenURL: " + url);
		}
	}

	// Kept in memory and written as JSON to PlayerPrefs.json under persistentDataPath on Save.
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		internal static void Load()
		{
			values.Clear();
			if (!File.Exists(FilePath))
			{
				return;
			}
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
			{
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
				{
					if (p.Value.ValueKind == JsonValueKind.String)
					{
						values[p.Name] = p.Value.GetString();
					}
					else
					{
						values[p.Name] = p.Value.GetInt32();
					}
				}
			}
		}

		public static void Save()
		{
			Dictionary<string, object> copy = new Dictionary<string, object>(values);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(copy, new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
		}

		public static bool HasKey(string key)
		{
			return values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			values.Remove(key);
		}

		public static void DeleteAll()
		{
			values.Clear();
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value;
		}

		public static string GetString(string key)
		{
			return GetString(key, string.Empty);
		}

		public static string GetString(string key, string defaultValue)
		{
			return Get(key, defaultValue);
		}

		// A key holding a value of another type gives the default.
		private static T Get<T>(string key, T defaultValue)
		{
			object v;
			return values.TryGetValue(key, out v) && v is T t ? t : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			values[key] = value;
		}
	}

	public static class AudioListener
	{
		public static float volume = 1f;

		internal static void ResetState()
		{
			volume = 1f;
		}
	}
}
