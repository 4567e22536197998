// Stand-in for the Unity engine's runtime services (UnityEngine): Time, Input, PlayerPrefs (in
// memory), Debug, Application, Resources, WWW (a real HTTP GET), WaitForSeconds and a few globals.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		static double scaledTime, realTime;

		public static float timeScale = 1;
		public static float deltaTime { get; private set; }
		public static float time { get { return (float)scaledTime; } }
		/// <summary>
		/// Grows only by the seconds each Advance is given, not with the wall clock as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)realTime; } }
		public static int frameCount { get; private set; }

		internal static void Advance(float seconds)
		{
			frameCount++;
			deltaTime = seconds * timeScale;
			scaledTime += deltaTime;
			realTime += seconds;
		}

		internal static void Reset()
		{
			scaledTime = realTime = 0;
			deltaTime = 0;
			frameCount = 0;
			timeScale = 1;
		}
	}

	public enum KeyCode { None, Escape }

	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
	}

	public static class Input
	{
		internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static bool mouseDown, mouseUp;
		internal static Touch[] touches = new Touch[0];

		public static Vector3 mousePosition { get; internal set; }
		public static int touchCount { get { return touches.Length; } }

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		/// <summary>
		/// Only button 0 is simulated here; Unity also reports the right and middle buttons, which
		/// this stub always answers false.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
		public static Touch GetTouch(int index) { return touches[index]; }

		/// <summary>Keys, clicks and touches last one frame.</summary>
		internal static void EndFrame()
		{
			keysDown.Clear();
			mouseDown = mouseUp = false;
			touches = new Touch[0];
		}
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> values = new Dictionary<string, object>();

		static T Get<T>(string key, T defaultValue)
		{
			object v;
			return values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteAll() { values.Clear(); }
	}

	public static class Debug
	{
		/// <summary>Errors and exceptions logged since the host's last reset.</summary>
		internal static List<string> errors = new List<string>();

		public static void Log(object message) { Console.Error.WriteLine(message); }

		public static void LogError(object message)
		{
			errors.Add(message + "");
			Console.Error.WriteLine("Error: " + message);
		}

		public static void LogException(Exception exception) { LogError(exception); }

		/// <summary>
		/// Draws nothing, while Unity shows the ray in the editor's Scene view.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Application
	{
		internal static List<string> openedUrls = new List<string>();

		public static void LoadLevel(string name) { Engine.pendingScene = name; }

		/// <summary>
		/// Records and prints the address instead of opening it in the system's handler as Unity
		/// does.
		/// </summary>
		public static void OpenURL(string url)
		{
			openedUrls.Add(url);
			Console.WriteLine("OpenURL: " + url);
		}
	}

	public static class Resources
	{
		public static T[] LoadAll<T>(string path) where T : Object
		{
			return Engine.resources.Where(r => r.Key == path).Select(r => r.Value as T ?? (r.Value as GameObject)?.GetComponent<T>())
				.Where(o => o).ToArray();
		}
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public static class GL
	{
		public static bool invertCulling;
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>A real HTTP GET, run in the background; a coroutine that yields it waits until it is done.</summary>
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task<string> request;

		public WWW(string url) { request = client.GetStringAsync(url); }

		public bool isDone { get { return request.IsCompleted; } }

		public string error
		{
			get
			{
				if (!request.IsCompleted || request.IsCompletedSuccessfully) return null;
				return request.Exception != null ? request.Exception.GetBaseException().Message : "Request timeout";
			}
		}

		/// <summary>Nothing native to release: every request shares one HttpClient.</summary>
		public void Dispose() { }
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int bits) { return new LayerMask { value = bits }; }
	}
}
