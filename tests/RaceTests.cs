/*
 * Exercises GameController in the RACE_1 scene: grid spawning, the countdown, position ranking,
 * the finish screens, pausing and the buttons that leave the race. StartRace opens the scene,
 * starts the countdown and runs five seconds so every car is live. Drive teleports a car forward
 * and steps two frames before the screen is read. Tests fake race progress by writing lap counts
 * straight into EVPSmartAICarController.
 */
using System.Linq;
using EVP;
using RALNEDEX;
using Stubs;
using UnityEngine;
using Xunit;

public class RaceTests : GameTest
{
	static GameController Game { get { return MainPart<GameController>(); } }

	/// <summary>
	/// randomType is set after LoadScene but before the first Step, so it is in place when the
	/// first frame spawns the grid. The first three cars are the AI slots, because the player takes
	/// the last slot.
	/// </summary>
	static string[] AiModels(AIRandomType type)
	{
		Host.LoadScene(OGScene.RACE_1.ToString());
		Game.randomType = type;
		Host.Step();
		return Game.carsInLevel.Take(3).Select(c => c.name).ToArray();
	}

	static void StartRace()
	{
		Open(OGScene.RACE_1);
		Press("StartCountDown");
		// Five seconds cover the count from 5 down to 1, so GO! has passed and every AI controller
		// is enabled.
		Host.Run(5);
	}

	static void Drive(GameObject car, float metres)
	{
		car.transform.position += Vector3.forward * metres;
		Host.Step();
		Host.Step();
	}

	[Fact]
	public void GridSpawnsPaintedCarsOnePerPoint()
	{
		// The player picks car 1 (Police) with a saved colour of 9. The race stores colour index 0
		// instead and paints the car White.
		PlayerInfo.CurrentCarIndex = 1;
		PlayerInfo.SetCarColorIndex(1, 9);
		Open(OGScene.RACE_1);
		GameObject[] cars = Game.carsInLevel;
		Transform grid = Game.spawnPointContainer;
		Assert.Equal(4, cars.Length);
		// Each car stands on the spawn point with the same index and keeps its AI off until the
		// countdown ends. Its body material must match one of its AvailableColors entries in both
		// name and colour.
		for (int i = 0; i < 4; i++)
		{
			Assert.Equal(grid.GetChild(i).position, cars[i].transform.position);
			Assert.False(cars[i].GetComponent<EVPSmartAICarController>().enabled);
			Material body = cars[i].GetComponent<CarPainter>().renderers[0].sharedMaterial;
			Assert.Contains(cars[i].GetComponent<AvailableColors>().colors, p => p.material.name == body.name && body.GetColor("_RedColor") == p.color);
		}
		// The player is the fourth car on the grid, marked controlledByUser, and holds the only
		// VehicleStandardInput, which stays disabled before the start.
		Assert.Same(cars[3], PlayerCar);
		Assert.Equal("Police(Clone)", PlayerCar.name);
		Assert.Equal("White", PlayerCar.GetComponent<CarPainter>().renderers[0].sharedMaterial.name);
		Assert.Equal(0, PlayerInfo.CurrentCarColorIndex);
		Assert.True(PlayerCar.GetComponent<EVPSmartAICarController>().controlledByUser);
		VehicleStandardInput input = Object.FindObjectsOfType<VehicleStandardInput>().Single();
		Assert.Same(PlayerCar, input.gameObject);
		Assert.False(input.enabled);
		// ONLY_PLAYER_CAR fills every AI slot with the player's model, while EXCLUDE_PLAYER_CAR
		// never uses it.
		Assert.All(AiModels(AIRandomType.ONLY_PLAYER_CAR), n => Assert.Equal("Police(Clone)", n));
		Assert.DoesNotContain("Police(Clone)", AiModels(AIRandomType.EXCLUDE_PLAYER_CAR));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void CountdownStartsRaceWithTimerAndSpeed()
	{
		Open(OGScene.RACE_1);
		// The message is sent without stepping, so "5" is checked before any frame passes. Each
		// further second lowers the number while the AI stays off.
		Main.SendMessage("StartCountDown");
		foreach (string n in new[] { "5", "4", "3", "2", "1" })
		{
			Assert.Contains("CountDown: " + n, Screen());
			Assert.DoesNotContain(Game.carsInLevel, c => c.GetComponent<EVPSmartAICarController>().enabled);
			Host.Run(1);
		}
		Assert.Contains("CountDown: GO!", Screen());
		Assert.All(Game.carsInLevel, c => Assert.True(c.GetComponent<EVPSmartAICarController>().enabled));
		Assert.True(PlayerCar.GetComponent<VehicleStandardInput>().enabled);
		// 12.5 m/s × 3.6 = 45.0 km/h. The timer counts only time after GO!, so 65.25 s of frames
		// shows 01:5.250: the minutes, then seconds that are not zero-padded.
		PlayerCar.GetComponent<VehicleController>().speed = 12.5f;
		Host.Step(65.25f);
		Assert.Equal(new[] { "Speed: 45.0 km/h", "RaceTimer: 01:5.250" }, Screen().Where(l => l.StartsWith("Speed") || l.StartsWith("RaceTimer")));
		Assert.DoesNotContain(Screen(), l => l.StartsWith("CountDown"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PositionRanksLapsThenDistance()
	{
		StartRace();
		// All cars start level, so the player is 4/4, and 10 m ahead it is 1/4. Car 0 on lap 1
		// outranks the player whatever its distance, and car 1 at 11 m passes it on distance,
		// leaving the player 3/4.
		Assert.Contains("Position: 4/4", Screen());
		Drive(PlayerCar, 10);
		Assert.Contains("Position: 1/4", Screen());
		Game.carsInLevel[0].GetComponent<EVPSmartAICarController>().lap = 1;
		Drive(Game.carsInLevel[1], 11);
		Assert.Contains("Position: 3/4", Screen());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void FinishShowsWinOrLose()
	{
		StartRace();
		Drive(PlayerCar, 10);
		EVPSmartAICarController ai = PlayerCar.GetComponent<EVPSmartAICarController>();
		// A lap of 1 finishes the player's race on the next frame. The finish UI replaces the game
		// UI, the AI takes back the car and the input turns off.
		ai.lap = 1;
		Host.Step();
		Assert.True(Game.finishedUI.activeSelf);
		Assert.False(Game.gameUI.activeSelf);
		Assert.Contains("Win: You win!", Screen());
		Assert.DoesNotContain("Lose: You lose", Screen());
		Assert.False(ai.controlledByUser);
		Assert.False(PlayerCar.GetComponent<VehicleStandardInput>().enabled);
		// This time car 0 is ahead (11 m against 10 m) when the player finishes, so the lose line
		// is shown.
		StartRace();
		Drive(PlayerCar, 10);
		Drive(Game.carsInLevel[0], 11);
		PlayerCar.GetComponent<EVPSmartAICarController>().lap = 1;
		Host.Step();
		Assert.Contains("Lose: You lose", Screen());
		Assert.DoesNotContain("Win: You win!", Screen());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ButtonsLeaveTheRace()
	{
		Open(OGScene.RACE_1);
		Press("Pause");
		// Restart first shows LOADING and needs two more frames to reach RACE_1. Every leaving
		// button unpauses the audio, and the garage button also sets timeScale back to 1.
		Press("OnRestartButtonClick");
		Assert.Equal("LOADING", Host.SceneName);
		Assert.False(AudioListener.pause);
		Host.Step();
		Host.Step();
		Assert.Equal("RACE_1", Host.SceneName);
		Press("Pause");
		Press("OnGarageButtonClick");
		Assert.Equal(1, Time.timeScale);
		Assert.False(AudioListener.pause);
		Host.Step();
		Assert.Equal("GARAGE", Host.SceneName);
		Open(OGScene.RACE_1);
		Press("Pause");
		Press("OnExitButtonClick");
		Assert.False(AudioListener.pause);
		Host.Step();
		Assert.Equal("LEVEL_1", Host.SceneName);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PauseHoldsTheCountdown()
	{
		Open(OGScene.RACE_1);
		Press("StartCountDown");
		// Pausing during the countdown stops time and swaps the game UI for the pause GUI, so
		// three seconds of frames leave the count at 5. After unpausing, one second brings it to
		// 4.
		Press("Pause");
		Assert.Equal(0, Time.timeScale);
		Assert.False(Game.gameUI.activeSelf);
		Assert.True(MainPart<GuiController3>().pauseGui.activeSelf);
		Assert.False(MainPart<GuiController3>().btnPause.activeSelf);
		Host.Run(3);
		Assert.Equal("5", Game.countDownText.text);
		Press("Pause");
		Assert.Equal(1, Time.timeScale);
		Assert.False(MainPart<GuiController3>().pauseGui.activeSelf);
		Host.Run(1);
		Assert.Contains("CountDown: 4", Screen());
		Assert.Empty(Host.Errors);
	}
}
