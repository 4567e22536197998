/*
 * Builds in code the car prefabs and every scene the host can load by name. Register puts three
 * car prefabs under "Cars", where OGResources.Cars.GetAll finds them, and adds one builder per
 * scene name. Each game scene has a MAIN-tagged Canvas object that holds its controller, with all
 * UI panels under it. Panel gives a labelled object a Text child of the same name, so
 * Program.Screen prints lines such as "BtnPlay: Play". Dialogs start hidden, and their buttons go
 * through Hide, which hides the dialog before the controller's handler runs.
 */
using System;
using EVP;
using RALNEDEX;
using Stubs;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The host's part: the game's scenes and car prefabs, built in code with the objects and fields
/// their scripts read (the engine's scene files are not here).
/// </summary>
public static class Scenes
{
	/// <summary>
	/// This is the scene Program.Boot loads first. The other scenes are registered under OGScene
	/// names or Constants.LOAD_SCENE.
	/// </summary>
	public const string BOOT = "BOOT";

	/// <summary>
	/// Grey for buttons that are off. Both Button() and GuiController3.inactiveBtnColor use this
	/// value.
	/// </summary>
	static readonly Color inactive = Color.gray;

	/// <summary>Registers the car prefabs and every scene; the host loads BOOT next.</summary>
	public static void Register()
	{
		// Only Sport is built locked, and only Police gets a siren part.
		Host.AddResource("Cars", Car("Sedan", false, false));
		Host.AddResource("Cars", Car("Police", false, true));
		Host.AddResource("Cars", Car("Sport", true, false));
		// The scene lambdas capture this one template, so every garage load shares the same prefab
		// object.
		GameObject colorButton = ColorButtonPrefab();

		// BOOT holds only the build and ads objects. autoLoadNextScene with levelName GARAGE sets
		// up the next scene, which Program.Boot waits one frame for.
		Host.AddScene(BOOT, () => {
			GameObject boot = new GameObject("Boot");
			boot.AddComponent<BuildBehaviour>();
			AdsManager ads = boot.AddComponent<AdsManager>();
			ads.market = Market.GooglePlay;
			ads.profileGooglePlayUrl = "https://play.google.com/store/apps/developer?id=example";
			ads.adcolonyAppId_GP = "adcolony-app";
			ads.adcolonyZone_GP = "adcolony-interstitial";
			ads.adcolonyZoneV4VC_GP = "adcolony-rewarded";
			ads.unityadsGameId_GP = "unityads-game";
			ads.unityadsZoneV4VC_GP = "rewardedVideo";
			// The chained assignment turns ads on at all six places in one statement.
			ads.adsInMainMenu = ads.adsInGarage = ads.adsInLoading = ads.adsAtPause = ads.adsAtMissionEnd = ads.adsInGame = true;
			ads.delayBetweenAds = 60;
			ads.autoLoadNextScene = true;
			ads.levelName = OGScene.GARAGE.ToString();
		});
		// MENU is built empty, so it has no MAIN object: Program.Press fails there and Screen
		// prints no text.
		Host.AddScene(OGScene.MENU.ToString(), () => { });
		// The loading scene holds only a LevelLoader, which opens the scene that
		// SceneLoader.LoadScene stored in SCENE_TO_LOAD_PREF.
		Host.AddScene(Constants.LOAD_SCENE, () => new GameObject("Loader").AddComponent<LevelLoader>());
		Host.AddScene(OGScene.GARAGE.ToString(), () => Garage(colorButton));
		Host.AddScene(OGScene.LEVEL_1.ToString(), FreeRide);
		Host.AddScene(OGScene.RACE_1.ToString(), Race);
	}

	/// <summary>
	/// Builds the garage: GarageController2 on MAIN with four dialogs, browse and play buttons, and
	/// one hidden copy of each car prefab.
	/// </summary>
	static void Garage(GameObject colorButton)
	{
		GameObject main = MainObject();
		GarageController2 garage = main.AddComponent<GarageController2>();
		Transform canvas = main.transform;
		garage.dialogNoConnection = Panel("DialogNoConnection", canvas, "No internet connection", false);
		garage.dialogNoVideo = Panel("DialogNoVideo", canvas, "No video available, try later", false);
		garage.dialogShowVideo = Panel("DialogShowVideo", canvas, "Watch a video to unlock this colour", false);
		// The video dialog gets a DialogHolder whose Image sits on the unlabelled child
		// VideoColor.
		garage.dialogShowVideo.AddComponent<DialogHolder>().image = Panel("VideoColor", garage.dialogShowVideo.transform, null).AddComponent<Image>();
		garage.dialogTimeRemain = Panel("DialogTimeRemain", canvas, "This colour unlocks in", false);
		TimeDialogHolder time = garage.dialogTimeRemain.AddComponent<TimeDialogHolder>();
		time.image = Panel("TimeColor", garage.dialogTimeRemain.transform, null).AddComponent<Image>();
		time.timeRemainingText = Panel("TimeRemaining", garage.dialogTimeRemain.transform, null).AddComponent<Text>();
		// Hide runs first, so the dialog is already inactive when OnApplyWatchingRewardVideo runs.
		DialogButton(garage.dialogShowVideo, "BtnWatchVideo", "Watch video", Hide(garage.dialogShowVideo, garage.OnApplyWatchingRewardVideo));
		// Each of the four dialogs gets a close button named after it, for example
		// BtnCloseTimeRemain. The button hides the dialog and then calls OnCloseDialog.
		foreach (GameObject dialog in new[] { garage.dialogShowVideo, garage.dialogTimeRemain, garage.dialogNoConnection, garage.dialogNoVideo })
		{
			CloseButton(dialog, Hide(dialog, garage.OnCloseDialog));
		}
		garage.btnNext = Panel("BtnNext", canvas, "Next car");
		garage.btnPrevious = Panel("BtnPrevious", canvas, "Previous car");
		garage.startButton = Panel("BtnPlay", canvas, "Play");
		garage.lockObject = Panel("CarLocked", canvas, "This car is locked");
		// ColorButtons starts inactive and has no label, so nothing of it shows on screen.
		garage.colorButtons = Panel("ColorButtons", canvas, null, false).transform;
		garage.sprayButton = Panel("BtnSpray", canvas, "Paint").AddComponent<Image>();
		garage.numberField = Panel("NumberField", canvas, null).AddComponent<InputField>();
		garage.colorButtonPrefab = colorButton;
		// carContainer is a root object, not a child of MAIN, so the car copies sit outside the
		// canvas.
		garage.carContainer = new GameObject("Cars").transform;
		foreach (GameObject car in OGResources.Cars.GetAll())
		{
			GameObject copy = UnityEngine.Object.Instantiate(car, garage.carContainer);
			// Only the copy is changed: its Gasoline is disabled and it is hidden, while the
			// registered prefab keeps its settings.
			copy.GetComponent<Gasoline>().enabled = false;
			copy.SetActive(false);
		}
	}

	/// <summary>
	/// Builds the free-ride map: GameController3 with GuiController3, light buttons, fuel dialogs,
	/// a gas station, a race entry and a freight mission.
	/// </summary>
	static void FreeRide()
	{
		GameObject main = MainObject();
		GameController3 game = main.AddComponent<GameController3>();
		GuiController3 gui = Gui(main);
		main.AddComponent<InputManager3>();
		main.AddComponent<ReflectionManager>().reflectionTexture = new Texture { name = "CityReflection" };
		main.AddComponent<ToggleHands>();
		game.spawnPoint = new GameObject("SpawnPoint").transform;
		game.cameraController = Camera();
		// Free ride uses night lighting and turns gasoline on. The race scene sets DAY and never
		// sets this flag.
		game.mapLightType = LightType.NIGHT;
		game.enableGasoline = true;
		// Reset car is a plain panel. The four light buttons go through Button() instead, so each
		// gets an Image that starts in the inactive grey.
		gui.resetBtn = Panel("BtnResetCar", main.transform, "Reset car");
		gui.emergencyBtn = Button("BtnEmergency", main.transform, "Hazard lights");
		gui.leftLightBtn = Button("BtnLeftLight", main.transform, "Left signal");
		gui.rightLightBtn = Button("BtnRightLight", main.transform, "Right signal");
		gui.frontLightBtn = Button("BtnFrontLight", main.transform, "Headlights");
		gui.emergencyBtnColor = Color.red;
		gui.turnLightBtnColor = Color.green;
		gui.frontLightBtnColor = Color.yellow;
		gui.gasIndicator = Panel("GasIndicator", main.transform, null).transform;
		gui.gasLevel = Panel("GasLevel", main.transform, null).AddComponent<Image>();
		gui.gasLevel.gameObject.AddComponent<GuiDoScale>().scale = new Vector3(0.2f, 0.2f, 0);
		gui.refuelWithCansDialog = Panel("DialogRefuelWithCans", main.transform, "Refuel with cans", false);
		gui.noConnectionDialog = Panel("DialogNoConnection", main.transform, "No internet connection", false);
		gui.noVideoDialog = Panel("DialogNoVideo", main.transform, "No video available, try later", false);
		gui.helpWhenFuelEnded = Panel("DialogFuelEnded", main.transform, "Out of fuel: refuel with cans or watch a video", false);
		DialogButton(gui.refuelWithCansDialog, "BtnWatchRefuel", "Watch video for fuel", Hide(gui.refuelWithCansDialog, game.OnBtnRefuel));
		// This action is not wrapped in Hide, so the button itself leaves DialogFuelEnded active.
		DialogButton(gui.helpWhenFuelEnded, "BtnRefuelWithCans", "Refuel", game.RefuelWithCans);
		// DialogFuelEnded is not in this list, so it gets no close button. The other three close
		// through Hide alone, with no handler.
		foreach (GameObject dialog in new[] { gui.refuelWithCansDialog, gui.noConnectionDialog, gui.noVideoDialog })
		{
			CloseButton(dialog, Hide(dialog));
		}

		// GasStationPlace is parented to GasStation before it is deactivated, so it starts hidden
		// as a child of the trigger that references it.
		GameObject place = new GameObject("GasStationPlace");
		place.AddComponent<GasStationPlace>();
		GameObject station = new GameObject("GasStation");
		station.AddComponent<GasStationTrigger>().place = place;
		place.transform.SetParent(station.transform);
		place.SetActive(false);

		// The entry is at (200, 0, 50) and the return point 10 units along x, at (210, 0, 50).
		// Entering it leads to RACE_1.
		RaceInfo race = new GameObject("RaceEntry").AddComponent<RaceInfo>();
		race.transform.position = new Vector3(200, 0, 50);
		race.spawnPoint = new GameObject("RaceReturnPoint").transform;
		race.spawnPoint.position = new Vector3(210, 0, 50);
		race.loadingScene = OGScene.RACE_1;
		new GameObject("FreightMission").AddComponent<Mission>();
	}

	/// <summary>
	/// Builds the race: GameController with the shared GUI, a Leaderboard, four grid slots and day
	/// lighting. Its parentScene is LEVEL_1 and its selfScene is RACE_1.
	/// </summary>
	static void Race()
	{
		GameObject main = MainObject();
		GameController game = main.AddComponent<GameController>();
		Gui(main);
		// The Position panel has no label, so its own Text stays empty and hidden from Screen
		// until UpdateUI writes, for example, "2/3".
		main.AddComponent<Leaderboard>().positionText = Panel("Position", main.transform, null).AddComponent<Text>();
		main.AddComponent<ReflectionManager>().reflectionTexture = new Texture { name = "TrackReflection" };
		game.parentScene = OGScene.LEVEL_1;
		game.selfScene = OGScene.RACE_1;
		game.mapLightType = LightType.DAY;
		game.spawnPointContainer = new GameObject("Grid").transform;
		// Slots alternate between two lanes and step back 6 units each: (0,0,0), (4,0,-6),
		// (0,0,-12), (4,0,-18).
		for (int i = 0; i < 4; i++)
		{
			Transform point = new GameObject("Grid" + (i + 1)).transform;
			point.SetParent(game.spawnPointContainer);
			point.position = new Vector3(i % 2 * 4, 0, -6 * i);
		}
		game.cameraController = Camera();
		// These panels have no label. Speed, countdown and timer texts stay empty, so Screen skips
		// them until the controller fills them.
		game.commonUI = Panel("CommonUI", main.transform, null);
		game.gameUI = Panel("GameUI", main.transform, null);
		game.speedText = Panel("Speed", game.gameUI.transform, null).AddComponent<Text>();
		game.countDownText = Panel("CountDown", game.gameUI.transform, null).AddComponent<Text>();
		game.raceTimerText = Panel("RaceTimer", game.gameUI.transform, null).AddComponent<Text>();
		game.finishedUI = Panel("FinishedUI", main.transform, null);
		// Win and Lose sit under FinishedUI, which starts active, so their labels show whenever
		// FinishedUI is active in the hierarchy.
		game.winUI = Panel("Win", game.finishedUI.transform, "You win!");
		game.looseUI = Panel("Lose", game.finishedUI.transform, "You lose");
		game.finishPlane = new GameObject("FinishLine");
	}

	/// <summary>The scene's controller object, tagged MAIN; it also holds the UI.</summary>
	static GameObject MainObject()
	{
		// The Canvas lets MAIN parent all UI panels, and the tag is how Program.Press finds the
		// controller.
		GameObject main = new GameObject("MAIN", typeof(RectTransform), typeof(Canvas));
		main.tag = Constants.MAIN_TAG;
		return main;
	}

	/// <summary>The parts of GuiController3 that both game controllers use.</summary>
	static GuiController3 Gui(GameObject main)
	{
		GuiController3 gui = main.AddComponent<GuiController3>();
		gui.inactiveBtnColor = inactive;
		gui.btnPause = Panel("BtnPause", main.transform, "Pause");
		gui.pauseGui = Panel("PauseMenu", main.transform, "Paused: continue, restart, garage or menu", false);
		// The siren button starts hidden. Of the three prefabs, only Police has a sirenGO.
		gui.sirenBtn = Panel("BtnSiren", main.transform, "Siren", false);
		gui.raceInfoHolder = Panel("RacePanel", main.transform, "Race: press start").AddComponent<RaceInfoHolder>();
		return gui;
	}

	static VehicleCameraController Camera()
	{
		// Program.PlayerCar reads this controller's target to find the player's car.
		GameObject camera = new GameObject("Camera", typeof(Camera));
		return camera.AddComponent<VehicleCameraController>();
	}

	/// <summary>A UI object under parent; with a label it gets a Text child of the same name.</summary>
	static GameObject Panel(string name, Transform parent, string label, bool active = true)
	{
		GameObject panel = new GameObject(name, typeof(RectTransform));
		// Passing false to SetParent keeps the panel's local transform values.
		panel.transform.SetParent(parent, false);
		if (label != null)
		{
			// The Text child takes the panel's name, so Screen prints, for example, "BtnNext: Next
			// car".
			GameObject text = new GameObject(name, typeof(RectTransform));
			text.transform.SetParent(panel.transform, false);
			text.AddComponent<Text>().text = label;
		}
		// Activation is set last, after the label exists. A hidden panel also hides its label,
		// because Screen checks isActiveAndEnabled.
		panel.SetActive(active);
		return panel;
	}

	static Image Button(string name, Transform parent, string label)
	{
		Image image = Panel(name, parent, label).AddComponent<Image>();
		// The Image goes on the panel and the label on its child. The Image starts in the inactive
		// grey.
		image.color = inactive;
		return image;
	}

	/// <summary>A labelled Button in dialog; a click runs onClick, as the scene's OnClick entries do.</summary>
	static void DialogButton(GameObject dialog, string name, string label, UnityAction onClick)
	{
		// The Button sits on the named panel, so "click BtnWatchVideo" finds it by that name.
		Panel(name, dialog.transform, label).AddComponent<Button>().onClick.AddListener(onClick);
	}

	/// <summary>The dialog's close button, named after it: DialogNoVideo's is BtnCloseNoVideo.</summary>
	static void CloseButton(GameObject dialog, UnityAction onClick)
	{
		// Substring drops the first six characters, the length of "Dialog"; for example,
		// DialogNoConnection becomes BtnCloseNoConnection.
		DialogButton(dialog, "BtnClose" + dialog.name.Substring("Dialog".Length), "Close", onClick);
	}

	/// <summary>Hides the dialog, then calls the controller's handler, if any.</summary>
	static UnityAction Hide(GameObject dialog, UnityAction then = null)
	{
		// The dialog is hidden before then runs, so a handler that checks or reopens the dialog
		// sees it inactive.
		return () => {
			dialog.SetActive(false);
			if (then != null) then();
		};
	}

	static GameObject ColorButtonPrefab()
	{
		// The template sits at the scene root with no label. It carries a Button, an Image, a
		// labelled Locked child and an empty Timer text.
		GameObject prefab = Panel("ColorButton", null, null);
		ColorButton cb = prefab.AddComponent<ColorButton>();
		cb.button = prefab.AddComponent<Button>();
		cb.image = prefab.AddComponent<Image>();
		cb.lockObject = Panel("Locked", prefab.transform, "locked");
		cb.timeText = Panel("Timer", prefab.transform, null).AddComponent<Text>();
		return prefab;
	}

	/// <summary>A car prefab with every part the scripts read, and a colour of each lock type.</summary>
	static GameObject Car(string name, bool locked, bool police)
	{
		GameObject car = new GameObject(name);
		Renderer body = Part(car, "Body").AddComponent<MeshRenderer>();
		car.AddComponent<CarPainter>().renderers = new[] { body };
		AvailableColors colors = car.AddComponent<AvailableColors>();
		// Each LockType appears once. The two lines below address Blue (index 2, ByTime) and Green
		// (index 3, Timed) by position, so this order must stay.
		colors.colors = new[] {
			Paint("White", Color.white, AvailableColors.LockType.None),
			Paint("Red", Color.red, AvailableColors.LockType.ByAd),
			Paint("Blue", Color.blue, AvailableColors.LockType.ByTime),
			Paint("Green", Color.green, AvailableColors.LockType.Timed),
			Paint("Black", Color.black, AvailableColors.LockType.ByDonate),
		};
		colors.colors[2].lockHours = 2;
		colors.colors[3].unlockedMinutes = 5;

		CarBehaviour lights = car.AddComponent<CarBehaviour>();
		lights.leftLight = Part(car, "LeftSignal");
		lights.rightLight = Part(car, "RightSignal");
		lights.stopLight = Part(car, "StopLight");
		lights.frontDayLights = Part(car, "DayLights");
		lights.frontNightLights = Part(car, "NightLights");
		// Day lights start as the front lights, whatever the map's light type.
		lights.frontLights = lights.frontDayLights;
		lights.hands = Part(car, "Hands");
		lights.regularHornClip = new AudioClip { name = "Horn" };
		lights.policeHornClip = new[] { new AudioClip { name = "Wail" }, new AudioClip { name = "Yelp" } };
		lights.sirenTime = 30;
		if (police)
		{
			lights.sirenGO = Part(car, "Siren");
		}

		CarNumber plate = Part(car, "Plate").AddComponent<CarNumber>();
		// The plate Text sits on the Plate part itself, and the controller's list holds only this
		// one plate.
		plate.numberText = plate.gameObject.AddComponent<Text>();
		car.AddComponent<CarNumberController>().carNumbers = new[] { plate };

		Gasoline gas = car.AddComponent<Gasoline>();
		gas.gasoline = 50;
		gas.threshold = 20;
		gas.speedOfUse = 0.5f;
		gas.normalLevelColor = Color.green;
		gas.lowLevelColor = Color.red;
		if (locked)
		{
			// Only locked cars get a CarLocker. Its key is the name plus "_locked", for example
			// "Sport_locked".
			car.AddComponent<CarLocker>().prefsTag = name + "_locked";
		}
		car.AddComponent<Rigidbody>();
		car.AddComponent<VehicleController>();
		car.AddComponent<VehicleStandardInput>();
		car.AddComponent<VehicleDamage>();
		car.AddComponent<EVPSmartAICarController>();
		// Program finds this Player-tagged collider for enter and exit, and RaceInfo's triggers
		// respond only to this tag.
		Part(car, "Collider").AddComponent<Collider>().tag = "Player";
		return car;
	}

	static GameObject Part(GameObject car, string name)
	{
		GameObject part = new GameObject(name);
		part.transform.SetParent(car.transform, false);
		return part;
	}

	/// <summary>
	/// Material and sprite take the colour's name, for example "Red".
	/// </summary>
	static AvailableColors.ColorState Paint(string name, Color color, AvailableColors.LockType lockType)
	{
		return new AvailableColors.ColorState {
			material = new Material { name = name },
			sprite = new Sprite { name = name },
			color = color,
			lockType = lockType,
		};
	}
}
