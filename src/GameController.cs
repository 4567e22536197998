/*
 * Sets up and runs a lap race. Start gathers spawn points from a container's children, spawns the
 * player car at the last point and AI cars at the rest, paints them and hands them to the
 * Leaderboard. Every car stays idle until StartCountDown is called. A countdown coroutine ticks
 * once per second and then StartRace enables every car's AI controller and the player's input.
 * While the race is on, Update drives the speed readout, the race timer and the leaderboard.
 * StopGame fires once the player car's lap counter reaches laps and shows win or lose UI from the
 * player's position.
 */
using EVP;
using RALNEDEX;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    // enums
    [Space]
    public OGScene parentScene = OGScene.LEVEL_1;
    /// <summary>
    /// Scene that the restart button reloads.
    /// </summary>
    public OGScene selfScene = OGScene.GARAGE;
    public LightType mapLightType;

    // spawn settings
    [Space]
    public Transform spawnPointContainer;
    /// <summary>
    /// Filled in Start from the children of spawnPointContainer in hierarchy order; its length
    /// fixes how many cars are spawned.
    /// </summary>
    protected Transform[] spawnPoints = new Transform[0];
    public VehicleCameraController cameraController;
    
    // hide cars settigns
    [Range(0, 1)]
    public float accelerationMod = 1;
    /// <summary>
    /// Copied, together with accelerationMod above, onto each AI car's controller in SpawnAI; the
    /// player car keeps its own values.
    /// </summary>
    [Range(0, 1)]
    public float brakeMod = 1;

    // UI
    [Space]
    public Text speedText;
    [Header("AI")]
    public AIRandomType randomType = AIRandomType.ALL_CARS;

    // GAME
    [Header("Game")]
    public GameObject finishPlane;
     
    [Header("UI")]
    public Text countDownText;
    [Space]
    public int countDownSeconds = 5;

    /// <summary>
    /// Compared with the player car's lap counter: with laps = 3 the finish plane is active while
    /// lap == 2, and StopGame runs once lap reaches 3.
    /// </summary>
    public int laps = 1;
    public string goText = "GO!";
    private bool isPaused;
    [Space]
    public Text raceTimerText;

    [Space]
    public GameObject commonUI;
    public GameObject gameUI;
    public GameObject finishedUI;

    [Space]
    public GameObject winUI;
    public GameObject looseUI;
    protected Leaderboard leaderboard;
    /// <summary>
    /// Taken from the player car and read only in StopGame to choose between win and lose UI.
    /// </summary>
    private Leaderboard.PositionHolder playerPosition;

    /// <summary>
    /// Indexed like spawnPoints, so slot startPosition holds the player car and every other slot
    /// holds an AI car.
    /// </summary>
    [HideInInspector] public GameObject[] carsInLevel = new GameObject[0];

    [Space]
    public bool enableLights;

    GuiController3 guiController;
    protected GameObject[] allCars;
    protected int startPosition;
    protected int countDownTimer;
    /// <summary>
    /// Seconds since StartRace, advanced with scaled Time.deltaTime, so it follows Time.timeScale.
    /// </summary>
    private float raceTimer;
    protected GameObject playerCar;
    protected VehicleController vehicleController;
    protected EVPSmartAICarController smartAIController;
    /// <summary>
    /// The player car's VehicleStandardInput; SpawnPlayer enables it, InitScene turns it off again,
    /// and StartRace turns it back on.
    /// </summary>
    protected MonoBehaviour mobileInput;
    /// <summary>
    /// Moved to COUNTDOWN, STARTED and FINISHED by StartCountDown, StartRace and StopGame.
    /// </summary>
    private GameState gameState;

    private void Start()
    {
        // Time scale is reset because a previous scene may have left it frozen by pausing.
        Time.timeScale = 1;
        // InitSpawnPoints

        spawnPoints = new Transform[spawnPointContainer.childCount];
        for (int i = 0; i < spawnPointContainer.childCount; i++)
        {
            spawnPoints[i] = spawnPointContainer.GetChild(i);
        }
        // Leaderboard and GuiController3 must sit on the same GameObject as this controller.
        leaderboard = GetComponent<Leaderboard>();

        guiController = GetComponent<GuiController3>();

        allCars = OGResources.Cars.GetAll();
        // InitScene depends on spawnPoints and allCars being filled above.
        InitScene();
    }

    private void InitScene()
    {
        // Sized before CreateCars, which writes one car per spawn point.
        carsInLevel = new GameObject[spawnPoints.Length];
        // Always puts the player at the last spawn point: with 6 spawn points the player starts at
        // index 5.
        ReadPlayerConfig();
        CreateCars();
        leaderboard.SetCars(carsInLevel);

        // ui
        commonUI.SetActive(true);
        gameUI.SetActive(true);
        finishedUI.SetActive(false);
        countDownText.enabled = false;
        countDownTimer = countDownSeconds;

        // Needs playerCar, which CreateCars has just assigned.
        playerPosition = playerCar.GetComponent<Leaderboard.PositionHolder>();

        mobileInput.enabled = false;

        ReflectionManager reflectionManager = GetComponent<ReflectionManager>();
        // setup cars
        foreach (GameObject item in carsInLevel)
        {
            // AI is disabled on every car, the player's included, so nothing drives before
            // StartRace re-enables them. This needs each car prefab to carry
            // EVPSmartAICarController and CarBehaviour.
            item.GetComponent<EVPSmartAICarController>().enabled = false;
            item.GetComponent<CarBehaviour>().SetLightType(mapLightType);

            reflectionManager.ApplyReflection(item);
        }
    }


    private void ReadPlayerConfig()
    {
        startPosition = spawnPoints.Length - 1;
    }

    private void CreateCars()
    {
        for (int i = 0; i < spawnPoints.Length; i++)
        {
            if (i != startPosition)
            {
                GameObject go = SpawnAI(spawnPoints[i]);
                AvailableColors availableColors = go.GetComponent<AvailableColors>();

                // The int overload of Random.Range excludes its upper bound, so r is always a
                // valid index into colors.
                int r = Random.Range(0, availableColors.colors.Length);
                print(r);
                AvailableColors.ColorState color = availableColors.colors[r];
                PaintCar(go, color);

                carsInLevel[i] = go;
            }
            else
            {
                playerCar = SpawnPlayer(spawnPoints[i]);

                AvailableColors availableColors = playerCar.GetComponent<AvailableColors>();
                int idx = PlayerInfo.CurrentCarColorIndex;
                // A stored color index that is out of range or not available is reset to 0 for the
                // current car. With 5 colors, a stored 7 becomes 0.
                if (idx < 0 || idx >= availableColors.colors.Length || !availableColors.colors[idx].IsAvailable())
                {
                    PlayerInfo.SetCarColorIndex(PlayerInfo.CurrentCarIndex, 0);
                }
                // CurrentCarColorIndex is read again so a reset made just above takes effect.
                PaintCar(playerCar, availableColors.colors[PlayerInfo.CurrentCarColorIndex]);

                carsInLevel[i] = playerCar;
            }
        }
    }

    private GameObject SpawnPlayer(Transform position)
    {
        GameObject car = allCars[PlayerInfo.CurrentCarIndex];

        // Uses spawnPoints[startPosition] instead of the parameter; CreateCars passes that same
        // point, so the two agree.
        GameObject carInstance = Instantiate(car, spawnPoints[startPosition].position, spawnPoints[startPosition].rotation);
        vehicleController = carInstance.GetComponent<VehicleController>();
        mobileInput = carInstance.GetComponent<VehicleStandardInput>();

        carInstance.GetComponent<Gasoline>().enabled = false;

        cameraController.target = carInstance.transform;
        mobileInput.enabled = true;

        smartAIController = carInstance.GetComponent<EVPSmartAICarController>();
        // The player car's AI controller is marked user-driven. Its lap counter is what Update and
        // StopGame watch to end the race.
        if (smartAIController)
        { 
            smartAIController.enabled = true;
            smartAIController.controlledByUser = true;
        }

        CarBehaviour cb = carInstance.GetComponent<CarBehaviour>();
        if (enableLights)
        {
            cb.FrontLight();
        }

        return carInstance;
    }

    private GameObject SpawnAI(Transform position)
    {
        GameObject car = null;

        GameObject[] cars = OGResources.Cars.GetAll();
        int playerCarIdx = PlayerInfo.CurrentCarIndex;
        //get random car
        switch (randomType)
        {
            case AIRandomType.ALL_CARS:
                car = cars[Random.Range(0, cars.Length)];
                break;
            // Rerolls until it draws an index other than the player's car, so it needs at least
            // two cars in the list.
            case AIRandomType.EXCLUDE_PLAYER_CAR:
                while (true)
                {
                    int idx = Random.Range(0, cars.Length);
                    if (idx != playerCarIdx)
                    {
                        car = cars[idx];
                        break;
                    }
                }
                break;
            case AIRandomType.ONLY_PLAYER_CAR:
                car = cars[playerCarIdx];
                break;
        }

        GameObject carInstance = Instantiate(car, position.position, position.rotation);
        carInstance.GetComponent<Gasoline>().enabled = false;

        // The input component is removed from AI cars so only the AI controller drives them.
        Destroy(carInstance.GetComponent<VehicleStandardInput>());
        EVPSmartAICarController ai = carInstance.GetComponent<EVPSmartAICarController>();

        if (ai)
        {
            ai.enabled = true;
            ai.controlledByUser = false;
            ai.accelerationMod = accelerationMod;
            ai.brakeMod = brakeMod;
        }

        CarBehaviour cb = carInstance.GetComponent<CarBehaviour>();
        if (enableLights)
        {
            cb.FrontLight();
        }

        return carInstance;
    }

    private void PaintCar(GameObject car, AvailableColors.ColorState color)
    {
        CarPainter painter = car.GetComponent<CarPainter>();

        painter.SetColor(color);
    }

    public void OnRestartButtonClick()
    {
        // Unpauses audio before reloading this race scene.
        AudioListener.pause = false;
        SceneLoader.LoadScene(selfScene);
    }

    public void OnGarageButtonClick()
    {
        Time.timeScale = 1;
        AudioListener.pause = false;
        SceneLoader.LoadScene(OGScene.GARAGE);
    }

    public void OnExitButtonClick()
    {
        AudioListener.pause = false;
        // Leaves to the scene set in parentScene.
        SceneLoader.LoadScene(parentScene);
    }

    private void Update()
    {
        if (speedText)
        {
            // Multiplying speed by 3.6 turns m/s into km/h: 20 shows as "72.0 km/h".
            speedText.text = string.Format("{0:0.0} km/h", vehicleController.speed * 3.6f);
        }

        // Checked before the state branches and skipped once FINISHED, so StopGame runs only once.
        // It is not gated on STARTED.
        if (smartAIController && smartAIController.lap >= laps && gameState != GameState.FINISHED)
        {
            StopGame();
        }
        else if (gameState == GameState.STARTED)
        {
            leaderboard.UpdateUI(playerCar);

            raceTimer += Time.deltaTime;
            // Minutes and seconds: 75.5 s shows as "01:15.500".
            raceTimerText.text = string.Format("{0:00}:{1:0.000}", (int)(raceTimer / 60), raceTimer % 60);
        }
        else if (gameState == GameState.NOT_STARTED)
        {
            raceTimerText.text = string.Empty;
        }
        // With laps = 1 the finish plane shows while lap == 0.
        if (finishPlane)
            finishPlane.SetActive(smartAIController.lap == (laps - 1));
    }

    public void StartCountDown()
    {
        gameState = GameState.COUNTDOWN;

        countDownText.enabled = true;
        // CountDown starts a new copy of itself each second until the timer runs out.
        StartCoroutine(CountDown());
    }

    private void StartRace()
    {
        gameState = GameState.STARTED;
        foreach (var item in carsInLevel)
        {
            // Re-enables AI on every car; on the player car it stays marked user-driven.
            item.GetComponent<EVPSmartAICarController>().enabled = true;
        }
        mobileInput.enabled = true;
        raceTimer = 0;
    }

    private void StopGame()
    {
        if (AdsManager.Instance)
        {
            AdsManager.Instance.ShowAds(Location.MissionEnd);
        }
        gameState = GameState.FINISHED;
        commonUI.SetActive(false);
        gameUI.SetActive(false);
        finishedUI.SetActive(true);
        // Position 1 shows winUI and any higher position shows looseUI.
        winUI.SetActive(playerPosition.Position == 1);
        looseUI.SetActive(playerPosition.Position > 1);
        mobileInput.enabled = false;
        // After the finish the player's car is handed to its AI controller.
        smartAIController.controlledByUser = false;
    }

    private void OnCountDownFinished()
    {
        StartRace();
        countDownText.text = goText;
        StartCoroutine(HideCountDown());
    }

    /// <summary>
    /// Shows the current number, waits one second, decrements, then either finishes or restarts
    /// itself. With countDownSeconds = 3 it shows 3, 2, 1 and then goText.
    /// </summary>
    IEnumerator CountDown()
    {
        countDownText.text = countDownTimer.ToString();
        yield return new WaitForSeconds(1);
        countDownTimer--;
        if (countDownTimer <= 0)
        {
            OnCountDownFinished();
        }
        else
        {
            StartCoroutine(CountDown());
        }
    }
    IEnumerator HideCountDown()
    {
        // goText stays visible for one second before being cleared.
        yield return new WaitForSeconds(1);
        countDownText.text = string.Empty;
    }

    public void Pause()
    {
        // One call toggles, so the same method both pauses and resumes.
        isPaused = !isPaused;
        gameUI.SetActive(!isPaused);
        guiController.Pause(isPaused);
        Time.timeScale = isPaused ? Constants.FREEZE_TIME : 1;
        AudioListener.pause = isPaused;
    }

}
