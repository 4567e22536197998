using System;
using System.Diagnostics;
using System.Linq;
using RALNEDEX;
using Stubs;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a reset engine with the example's scenes and cars registered.</summary>
public abstract class GameTest
{
	protected GameTest()
	{
		Host.Reset();
		Scenes.Register();
		// A spawn pose left by another test's race entry would move the next free-ride car.
		SceneTransaction.Instance.Pop<object>("spawn_pos", null);
		SceneTransaction.Instance.Pop<object>("spawn_rotation", null);
	}

	/// <summary>Starts as the program does: BOOT, then the garage's first frame.</summary>
	protected static void Boot() { Program.Boot(); }

	/// <summary>Opens a scene directly and runs its first frame.</summary>
	protected static void Open(OGScene scene)
	{
		Host.LoadScene(scene.ToString());
		Host.Step();
	}

	protected static GameObject Main { get { return GameObject.FindGameObjectWithTag(Constants.MAIN_TAG); } }

	protected static T MainPart<T>() { return Main.GetComponent<T>(); }

	/// <summary>A button press on the MAIN object, then one frame.</summary>
	protected static void Press(string handler, object arg = null)
	{
		Main.SendMessage(handler, arg);
		Host.Step();
	}

	/// <summary>What the player sees, as the program prints it.</summary>
	protected static string[] Screen() { return Program.Screen(); }

	protected static bool Shows(string line) { return Screen().Contains(line); }

	/// <summary>Runs frames until the condition holds, for work that takes real time (HTTP).</summary>
	protected static void RunUntil(Func<bool> condition, double realSeconds = 15)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!condition() && clock.Elapsed.TotalSeconds < realSeconds) Host.Step();
	}

	/// <summary>The free-ride or race car that the camera follows.</summary>
	protected static GameObject PlayerCar { get { return Program.PlayerCar().gameObject; } }
}
