using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using EVP;
using Stubs;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts the game in the engine stand-in and plays it from standard input, one command a line:
/// `Method [arg]` presses a button of the open scene's MAIN object, `click NAME` clicks a dialog's
/// Button, `key Escape` holds a key for a frame, `enter NAME` / `exit NAME` moves the player's car
/// into or out of a trigger, `wait SECONDS` runs the game, `quit` ends. After each line one frame
/// runs and the screen is printed.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Host.Reset();
		Scenes.Register();
		Boot();
		PrintScreen();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			if (words[0] == "quit") return;
			try
			{
				Run(words[0], words.Length > 1 ? words[1] : null);
			}
			catch (Exception e)
			{
				Console.WriteLine("! " + e.Message);
			}
			Host.Step();
			PrintScreen();
		}
	}

	/// <summary>Loads BOOT; its first frame opens the garage, and the garage's first frame sets it up.</summary>
	public static void Boot()
	{
		Host.LoadScene(Scenes.BOOT);
		Host.Step();
		Host.Step();
	}

	static void Run(string command, string arg)
	{
		switch (command)
		{
			case "wait":
				Host.Run(float.Parse(arg, CultureInfo.InvariantCulture));
				break;
			case "key":
				Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg));
				break;
			case "click":
				Click(arg);
				break;
			case "enter":
			case "exit":
				GameObject trigger = GameObject.Find(arg);
				if (!trigger) throw new ArgumentException("no active object " + arg);
				Collider car = PlayerCar().GetComponentsInChildren<Collider>().First(c => c.tag == "Player");
				if (command == "enter") Host.Enter(trigger, car);
				else Host.Exit(trigger, car);
				break;
			default:
				Press(command, arg);
				break;
		}
	}

	/// <summary>A click on the active, enabled Button named name: its onClick runs.</summary>
	public static void Click(string name)
	{
		Button button = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name && b.isActiveAndEnabled);
		if (!button) throw new ArgumentException("no active button " + name);
		button.onClick.Invoke();
	}

	/// <summary>The free-ride or race car that the camera follows.</summary>
	public static Transform PlayerCar()
	{
		VehicleCameraController camera = UnityEngine.Object.FindObjectOfType<VehicleCameraController>();
		if (!camera || !camera.target) throw new InvalidOperationException("no player car in this scene");
		return camera.target;
	}

	/// <summary>A button press: the MAIN object's handler, the argument converted to its parameter.</summary>
	static void Press(string method, string arg)
	{
		GameObject main = GameObject.FindGameObjectWithTag(Constants.MAIN_TAG);
		if (!main) throw new InvalidOperationException("no MAIN object in this scene");
		MethodInfo handler = main.GetComponents<MonoBehaviour>()
			.SelectMany(b => b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			.FirstOrDefault(m => m.Name == method && m.GetParameters().Length == (arg == null ? 0 : 1));
		if (handler == null) throw new ArgumentException("MAIN has no handler " + method + (arg == null ? "()" : "(arg)"));
		object value = arg == null ? null : Convert.ChangeType(arg, handler.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture);
		main.SendMessage(method, value);
	}

	static void PrintScreen()
	{
		Console.WriteLine("== " + Host.SceneName);
		foreach (string line in Screen())
		{
			Console.WriteLine(line);
		}
	}

	/// <summary>What the player sees: every visible, non-empty Text as "name: text".</summary>
	public static string[] Screen()
	{
		return UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.isActiveAndEnabled && t.text != "")
			.Select(t => t.name + ": " + t.text).ToArray();
	}
}
