/*
 * Drives the free-ride level through the game's scenes and checks the player car's spawn, pause,
 * scene changes through the loading scene, lights and signals, horn and siren, reset cooldown,
 * saved settings, race entry and fuel. Most tests start with Ride, which saves a fuel level in
 * PlayerPrefs, opens LEVEL_1 and runs one frame. The static accessors look up the car's parts and
 * the GUI controller again on each use rather than holding them.
 */
using System.Linq;
using EVP;
using RALNEDEX;
using Stubs;
using UnityEngine;
using Xunit;

public class FreeRideTests : GameTest
{
	static GuiController3 Gui { get { return MainPart<GuiController3>(); } }

	static Gasoline Gas { get { return PlayerCar.GetComponent<Gasoline>(); } }

	/// <summary>
	/// Only colliders on active objects are collected, as includeInactive defaults to false; the
	/// trigger tests use the first as the car's body.
	/// </summary>
	static Collider Body { get { return PlayerCar.GetComponentsInChildren<Collider>()[0]; } }

	/// <summary>
	/// Inactive objects are searched too, so switched-off lights can still be found; a name that
	/// matches nothing makes First throw InvalidOperationException.
	/// </summary>
	static GameObject Part(string name) { return PlayerCar.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject; }

	static string Paint() { return PlayerCar.GetComponentsInChildren<Renderer>()[0].sharedMaterial.name; }

	static void Ride(float fuel = 50)
	{
		// Fuel is saved before the level opens, so Ride(42) leaves the tank at 42.
		PlayerPrefs.SetFloat("gasoline", fuel);
		Open(OGScene.LEVEL_1);
		Host.Step();
	}

	[Fact]
	public void SpawnsWithSavedColourPlateFuelAndNightLights()
	{
		// Colour 1 stays only while its reward is marked received: once the reward is taken back,
		// the next ride paints white and resets the colour index to 0.
		PlayerInfo.SetCarColorIndex(0, 1);
		PlayerInfo.SetRewardRecieved(0, 1, true);
		PlayerInfo.SetCarNumber(0, "A123BC");
		Ride(42);
		Assert.Equal("Red", Paint());
		Assert.Same(MainPart<ReflectionManager>().reflectionTexture, PlayerCar.GetComponentsInChildren<Renderer>()[0].sharedMaterial.GetTexture("_Cube"));
		Assert.Contains("Plate: A123BC", Screen());
		Assert.InRange(Gas.gasoline, 41.9f, 42f);
		Assert.False(Part("DayLights").activeSelf);
		Assert.False(Part("NightLights").activeSelf);
		Press("OnBtnFrontLight");
		Assert.True(Part("NightLights").activeSelf);
		Assert.False(Part("DayLights").activeSelf);
		Assert.Equal(Color.yellow, Gui.frontLightBtn.color);
		PlayerInfo.SetRewardRecieved(0, 1, false);
		Ride();
		Assert.Equal("White", Paint());
		Assert.Equal(0, PlayerInfo.CurrentCarColorIndex);
		// A car with a painter and no colours of its own still spawns whole.
		Object.DestroyImmediate(OGResources.Cars.GetAll()[0].GetComponent<AvailableColors>());
		Ride();
		Assert.Contains("Plate: A123BC", Screen());
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// Paused means timeScale 0, audio paused, the pause panel shown and the pause button hidden;
	/// running is each of these reversed.
	/// </summary>
	static void AssertPaused(bool paused)
	{
		Assert.Equal(paused ? 0 : 1, Time.timeScale);
		Assert.Equal(paused, AudioListener.pause);
		Assert.Equal(paused, Gui.pauseGui.activeSelf);
		Assert.Equal(!paused, Gui.btnPause.activeSelf);
	}

	[Fact]
	public void PauseAndContinueByButtonsAndEscape()
	{
		Ride();
		Press("SetPause");
		AssertPaused(true);
		float fuel = Gas.gasoline;
		// With timeScale 0 the stub's Time.Advance gives a deltaTime of 0, and the fuel must not
		// move over the second.
		Host.Run(1);
		Assert.Equal(fuel, Gas.gasoline);
		Press("OnBtnContinue");
		AssertPaused(false);
		// Keys last one frame, so each Escape is pressed and then a frame is run for the level to
		// see it.
		Host.PressKey(KeyCode.Escape);
		Host.Step();
		AssertPaused(true);
		Host.PressKey(KeyCode.Escape);
		Host.Step();
		AssertPaused(false);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void RestartGarageAndMenuGoThroughLoading()
	{
		Ride();
		Press("SetPause");
		Press("OnBtnRestart");
		Assert.Equal("LOADING", Host.SceneName);
		AssertTimeRuns();
		Host.Step();
		Assert.Equal("LEVEL_1", Host.SceneName);
		Host.Step();
		Press("SetPause");
		Press("OnBtnGarage");
		AssertTimeRuns();
		Host.Step();
		Assert.Equal("GARAGE", Host.SceneName);
		Ride();
		Press("OnBtnMenu");
		Assert.Equal("LOADING", Host.SceneName);
		Host.Step();
		Assert.Equal("MENU", Host.SceneName);
		Assert.Empty(Host.Errors);
	}

	static void AssertTimeRuns()
	{
		Assert.Equal(1, Time.timeScale);
		Assert.False(AudioListener.pause);
	}

	/// <summary>
	/// An arrow button is green only when its own signal alone is lit, so with the hazard on both
	/// arrows are gray and the hazard button red.
	/// </summary>
	static void AssertSignals(bool left, bool right, Color hazard)
	{
		Assert.Equal(left, Part("LeftSignal").activeSelf);
		Assert.Equal(right, Part("RightSignal").activeSelf);
		Assert.Equal(left && !right ? Color.green : Color.gray, Gui.leftLightBtn.color);
		Assert.Equal(right && !left ? Color.green : Color.gray, Gui.rightLightBtn.color);
		Assert.Equal(hazard, Gui.emergencyBtn.color);
	}

	[Fact]
	public void HazardAndTurnSignalsExcludeEachOther()
	{
		Ride();
		Press("OnBtnEmergency");
		AssertSignals(true, true, Color.red);
		// A turn button cancels the hazard and lights only its side, the other turn button swaps
		// sides, and pressing a lit turn button or the front light again turns it off.
		Press("OnBtnLeftLight");
		AssertSignals(true, false, Color.gray);
		Press("OnBtnRightLight");
		AssertSignals(false, true, Color.gray);
		Press("OnBtnEmergency");
		AssertSignals(true, true, Color.red);
		Press("OnBtnEmergency");
		AssertSignals(false, false, Color.gray);
		Press("OnBtnLeftLight");
		Press("OnBtnLeftLight");
		AssertSignals(false, false, Color.gray);
		Press("OnBtnFrontLight");
		Press("OnBtnFrontLight");
		Assert.False(Part("NightLights").activeSelf);
		Assert.Equal(Color.gray, Gui.frontLightBtn.color);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void HornSirenAndSirenTaken()
	{
		PlayerInfo.CurrentCarIndex = 1;
		Ride();
		AudioSource audio = PlayerCar.GetComponent<AudioSource>();
		Press("OnBtnHorn");
		Assert.True(audio.isPlaying);
		Assert.Equal("Horn", audio.clip.name);
		Press("OnBtnHornUp");
		Assert.False(audio.isPlaying);
		Press("OnBtnSirene");
		Assert.True(Part("Siren").activeSelf);
		Press("OnBtnSirene");
		Assert.False(Part("Siren").activeSelf);
		Gui.sirenBtn.SetActive(false);
		// A taken siren shows the siren button again and switches the siren on with Yelp; while it
		// is on the horn plays Wail, and once it is off the horn is Horn again.
		Press("SirenTaked", 0f);
		Assert.True(Gui.sirenBtn.activeSelf);
		Assert.True(Part("Siren").activeSelf);
		Assert.Equal("Yelp", audio.clip.name);
		Press("OnBtnHorn");
		Assert.Equal("Wail", audio.clip.name);
		Assert.True(audio.isPlaying);
		Press("OnBtnSirene");
		Press("OnBtnHorn");
		Assert.Equal("Horn", audio.clip.name);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ResetCarKeepsARealTimeCooldownAndShowsOnlyWhenSlow()
	{
		Ride();
		VehicleStandardInput input = PlayerCar.GetComponent<VehicleStandardInput>();
		Assert.True(Gui.resetBtn.activeSelf);
		// At speed 5 the reset button hides and a press does nothing; 2 s later a press resets
		// once and an immediate second press is ignored.
		PlayerCar.GetComponent<VehicleController>().speed = 5;
		Host.Step();
		Assert.False(Gui.resetBtn.activeSelf);
		Press("OnBtnResetCar");
		Assert.Equal(0, input.resetCount);
		Host.Run(2);
		Press("OnBtnResetCar");
		Assert.Equal(1, input.resetCount);
		Assert.True(Gui.resetBtn.activeSelf);
		Press("OnBtnResetCar");
		Assert.Equal(1, input.resetCount);
		Press("SetPause");
		// While paused, Host.Run still adds its seconds to the stub's real time though scaled time
		// stays put, so the cooldown runs out and the press counts.
		Host.Run(2);
		Press("OnBtnResetCar");
		Assert.Equal(2, input.resetCount);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void CameraDamageAndSavedSettings()
	{
		Ride();
		Press("OnBtnChangeCam");
		Assert.Equal(1, Object.FindObjectOfType<VehicleCameraController>().cameraMode);
		VehicleDamage damage = PlayerCar.GetComponent<VehicleDamage>();
		Press("SetCarDamage", true);
		Assert.Equal(0, damage.resetCount);
		// Turning damage off resets the damage once; manual transmission and control type 2 must
		// survive a reload of the level.
		Press("SetCarDamage", false);
		Assert.Equal(1, damage.resetCount);
		Press("SetManualTransmission", true);
		Press("SetControlType", 2);
		Ride();
		Assert.True(MainPart<InputManager3>().ManualTransmission);
		Assert.Equal(2, MainPart<InputManager3>().ControlType);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void RaceEntryStartsTheRaceAndReturnsToItsSpawnPoint()
	{
		Ride();
		GameObject entry = GameObject.Find("RaceEntry");
		Host.Enter(entry, new GameObject("Traffic").AddComponent<Collider>());
		Assert.False(Gui.raceInfoHolder.gameObject.activeSelf);
		Host.Enter(entry, Body);
		Assert.Contains("RacePanel: Race: press start", Screen());
		Host.Exit(entry, Body);
		Assert.False(Gui.raceInfoHolder.gameObject.activeSelf);
		Host.Enter(entry, Body);
		Press("OnRaceStartButtonClick");
		Host.Step();
		Assert.Equal("RACE_1", Host.SceneName);
		Host.Step();
		Press("OnExitButtonClick");
		Host.Step();
		Assert.Equal("LEVEL_1", Host.SceneName);
		Host.Step();
		// Leaving the race puts the car back at the race's spawn point, (210, 0, 50).
		Assert.Equal(new Vector3(210, 0, 50), PlayerCar.transform.position);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void FuelDrainsAndPulsesBelowThreshold()
	{
		Ride(21.5f);
		Host.Run(1);
		// The indicator's x scale is the fuel fraction, gasoline / 100, to 4 decimal places.
		Assert.Equal(Gas.gasoline / 100, Gui.gasIndicator.localScale.x, 4);
		Assert.Equal(Color.green, Gui.gasLevel.color);
		Vector3 pulse = Gui.gasLevel.transform.localScale;
		// With fuel left the cans dialog stays closed; the gauge keeps still at first, then turns
		// red and pulses once the fuel drains below its threshold.
		Press("RefuelWithCans");
		Assert.False(Gui.refuelWithCansDialog.activeSelf);
		Host.Run(0.5f);
		Assert.Equal(pulse, Gui.gasLevel.transform.localScale);
		Host.Run(2);
		Assert.Equal(Color.red, Gui.gasLevel.color);
		pulse = Gui.gasLevel.transform.localScale;
		Host.Run(0.2f);
		Assert.NotEqual(pulse, Gui.gasLevel.transform.localScale);
		Press("OnFreightMissionComplete");
		Assert.InRange(Gas.gasoline, 99.9f, 100f);
		Assert.Equal(Color.green, Gui.gasLevel.color);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void EmptyTankStopsTheCarAndOffersCans()
	{
		// 0.1 fuel is gone within 0.5 s, and the tank stays at 0 rather than going negative.
		Ride(0.1f);
		Host.Run(0.5f);
		Assert.Equal(0, Gas.gasoline);
		Assert.True(PlayerCar.GetComponent<VehicleStandardInput>().FuelEnded);
		Assert.True(Gui.helpWhenFuelEnded.activeSelf);
		Host.Run(1);
		Assert.Equal(0, Gas.gasoline);
		Press("RefuelWithCans");
		Assert.True(Gui.refuelWithCansDialog.activeSelf);
		Assert.False(Gui.helpWhenFuelEnded.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void FuelDialogButtonsOfferCansAndWatchForFuel()
	{
		Boot();
		PlayerPrefs.SetFloat("gasoline", 0.1f);
		Press("OnPlayButtonClick");
		Host.Run(1);
		// Opening then closing the cans dialog leaves both panels shut; the watch button adds 20
		// fuel after one frame and leaves no Dialog line on screen.
		Program.Click("BtnRefuelWithCans");
		Program.Click("BtnCloseRefuelWithCans");
		Assert.False(Gui.refuelWithCansDialog.activeSelf || Gui.helpWhenFuelEnded.activeSelf);
		Press("RefuelWithCans");
		Program.Click("BtnWatchRefuel");
		Host.Step();
		Assert.InRange(Gas.gasoline, 19.9f, 20f);
		Assert.DoesNotContain(Screen(), line => line.StartsWith("Dialog"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void GasStationRefuelsToFullAndHides()
	{
		Ride(98);
		GameObject station = GameObject.Find("GasStation");
		// The station's first child is the refuelling place, shown while the car is in the station
		// and hidden when it leaves.
		GameObject place = station.transform.GetChild(0).gameObject;
		Host.Enter(station, Body);
		Assert.True(place.activeSelf);
		Host.Exit(station, Body);
		Assert.False(place.activeSelf);
		Host.Enter(station, Body);
		Host.Enter(place, Body);
		// Entering the place fills 98 to exactly 100 and saves it before the station hides; one
		// frame later the drain takes it below 100.
		RunUntil(() => !station.activeSelf, 2);
		Assert.Equal(100, Gas.gasoline);
		Assert.Equal(100, PlayerPrefs.GetFloat("gasoline"));
		Host.Step();
		Assert.True(Gas.gasoline < 100);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AdRewardAddsFuelUpToFull()
	{
		Boot();
		Ride(70);
		// Each ad reward adds 20 fuel, capped at 100: 70 gives 90, then 100 rather than 110.
		Press("OnBtnRefuel");
		Assert.InRange(Gas.gasoline, 89.9f, 90f);
		Press("OnBtnRefuel");
		Assert.InRange(Gas.gasoline, 99.9f, 100f);
		Assert.Empty(Host.Errors);
	}
}
