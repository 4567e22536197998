// Stub-only: the host's side of the engine stand-in, for the example and the tests. It registers
// scenes and resources, steps frames, sets input, sends trigger contacts and resets everything.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Stubs
{
	public static class Host
	{
		/// <summary>Errors and exceptions the engine logged since the last reset.</summary>
		public static List<string> Errors { get { return Debug.errors; } }

		/// <summary>URLs that Application.OpenURL opened since the last reset.</summary>
		public static List<string> OpenedUrls { get { return Application.openedUrls; } }

		/// <summary>Clears scenes, objects, resources, prefs, time, input, tweens and the ad stand-ins.</summary>
		public static void Reset()
		{
			Engine.Reset();
			Time.Reset();
			Input.EndFrame();
			Input.mousePosition = Vector3.zero;
			PlayerPrefs.DeleteAll();
			Debug.errors.Clear();
			Application.openedUrls.Clear();
			AudioListener.pause = false;
			GL.invertCulling = false;
			UnityEngine.Random.InitState(0);
			DG.Tweening.TweenManager.tweens.Clear();
			ChartboostSDK.Chartboost.ResetStub();
			AdColony.ResetStub();
			UnityEngine.Advertisements.Advertisement.ResetStub();
		}

		/// <summary>The builder creates the scene's objects; they wake once it returns.</summary>
		public static void AddScene(string name, Action build) { Engine.scenes[name] = build; }

		/// <summary>Registers an asset under a Resources path; it leaves any scene and gets no messages.</summary>
		public static void AddResource(string path, GameObject prefab)
		{
			Engine.SetScene(prefab, 0);
			Engine.resources.Add(new KeyValuePair<string, UnityEngine.Object>(path, prefab));
		}

		/// <summary>Loads a scene at once (a game's code loads at the end of the frame).</summary>
		public static void LoadScene(string name) { Engine.Load(name); }

		public static string SceneName { get { return Engine.sceneName; } }

		/// <summary>Runs one frame of the given length.</summary>
		public static void Step(float seconds = 0.02f) { Engine.Step(seconds); }

		public static void Run(float seconds, float frame = 0.02f)
		{
			for (float t = 0; t < seconds - 1e-4f; t += frame) Step(frame);
		}

		/// <summary>The key is down during the next frame.</summary>
		public static void PressKey(KeyCode key) { Input.keysDown.Add(key); }

		/// <summary>Moves the pointer; a press or release lasts the next frame.</summary>
		public static void SetMouse(Vector3 position, bool down = false, bool up = false)
		{
			Input.mousePosition = position;
			Input.mouseDown = down;
			Input.mouseUp = up;
		}

		/// <summary>The touches last the next frame.</summary>
		public static void SetTouches(params Touch[] touches) { Input.touches = touches; }

		/// <summary>The collider enters or leaves the trigger object, as the physics would report it.</summary>
		public static void Enter(GameObject trigger, Collider other) { Engine.Broadcast(trigger, "OnTriggerEnter", other); }
		public static void Exit(GameObject trigger, Collider other) { Engine.Broadcast(trigger, "OnTriggerExit", other); }
	}
}
