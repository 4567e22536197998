/*
 * Sets up a free-roam scene around one player car. Start spawns the selected car at a position and
 * rotation popped from SceneTransaction, falling back to spawnPoint. It then checks and applies
 * the car's color, configures fuel, mass, number and reflections, and points the camera and every
 * Mission at the car. Enter and exit events from every RaceInfo show or hide the race panel.
 * OnRaceStartButtonClick stores that race's spawn point under the same tags Start pops, then loads
 * the race scene. The other public methods are UI handlers that forward to the car's components or
 * toggle pause through timeScale and AudioListener.
 */
using EVP;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController3 : MonoBehaviour
{
    /// <summary>
    /// Keys shared by Start's Pop calls and OnRaceStartButtonClick's Put calls.
    /// </summary>
    private const string SPAWN_POSITION_TAG = "spawn_pos";
    private const string SPAWN_ROTATION_TAG = "spawn_rotation";

    [Space]
    public Transform spawnPoint;
    [Space]
    public VehicleCameraController cameraController;

    [Space]
    public LightType mapLightType;

    /// <summary>
    /// The inspector value is replaced in Start by every RaceInfo found in the scene.
    /// </summary>
    public RaceInfo[] raceInfo = new RaceInfo[0];
    public float resetCarDelaySeconds = 2;

    bool isPause;

    GuiController3 guiCtrl;
    Transform car;
    VehicleController vehicleController;
    CarBehaviour carBehaviour;

    /// <summary>
    /// Measured in realtimeSinceStartup seconds, so the reset cooldown keeps running while time is
    /// frozen.
    /// </summary>
    float lastResetTime;
    public bool enableGasoline;

    [Space]
    public bool dynamicMass;
    /// <summary>
    /// Applied to the car's Rigidbody only when dynamicMass is set.
    /// </summary>
    public float massValue = 1500;

    private void Start()
    {
        Time.timeScale = 1;
        
        // If nothing was put under the tag, the spawnPoint transform is used.
        Vector3 position = SceneTransaction.Instance.Pop(SPAWN_POSITION_TAG, spawnPoint.position);
        Quaternion rotation = SceneTransaction.Instance.Pop(SPAWN_ROTATION_TAG, spawnPoint.rotation);

        GameObject[] carsArray = RALNEDEX.OGResources.Cars.GetAll();
        GameObject carInstance = Instantiate(carsArray[PlayerInfo.CurrentCarIndex], position, rotation);

        AvailableColors avCol = carInstance.GetComponent<AvailableColors>();

        int idx = PlayerInfo.CurrentCarColorIndex;
        // The color check runs only when the car has AvailableColors; painting below reads the
        // possibly reset index again.
        if (avCol)
        {
            if (idx < 0 || idx >= avCol.colors.Length || !avCol.colors[idx].IsAvailable())
            {
                PlayerInfo.SetCarColorIndex(PlayerInfo.CurrentCarIndex, 0);
            }
        }
        if (avCol && carInstance.GetComponent<CarPainter>())
        {
            carInstance.GetComponent<CarPainter>().SetColor(avCol.colors[PlayerInfo.CurrentCarColorIndex]);
        }
        carInstance.GetComponent<Gasoline>().enabled = enableGasoline;

        if (dynamicMass)
        {
            carInstance.GetComponent<Rigidbody>().mass = massValue;
        }
        // The car prefab must carry CarNumberController and Gasoline, since both are used without
        // checks.
        carInstance.GetComponent<CarNumberController>().SetNumber(PlayerInfo.CurrentCarNumber);

        GetComponent<ReflectionManager>().ApplyReflection(carInstance);

        guiCtrl = GetComponent<GuiController3>();
        vehicleController = carInstance.GetComponent<VehicleController>();
        carBehaviour = carInstance.GetComponent<CarBehaviour>();

        car = carInstance.transform;

        cameraController.target = car;

        foreach (Mission m in FindObjectsOfType<Mission>())
        {
            m.SetPlayer(car);
        }

        raceInfo = FindObjectsOfType<RaceInfo>();
        foreach (RaceInfo info in raceInfo)
        {
            info.onRaceEnter += Info_onRaceEnter;
            info.onRaceExit += Info_onRaceExit;
        }

        // Applies the light type to every CarBehaviour in the scene, not only the player's.
        foreach (CarBehaviour item in FindObjectsOfType<CarBehaviour>())
        {
            item.SetLightType(mapLightType);

        }
    }

    /// <summary>
    /// Replaces car and carBehaviour but not vehicleController, so the reset button keeps following
    /// the car spawned in Start.
    /// </summary>
    public void SetPlayerCar(Transform car)
    {
        this.car = car;
        this.carBehaviour = car.GetComponent<CarBehaviour>();
    }

    private void Info_onRaceExit(RaceInfo info)
    {
        guiCtrl.raceInfoHolder.gameObject.SetActive(false);
    }

    private void Info_onRaceEnter(RaceInfo info)
    {
        guiCtrl.raceInfoHolder.SetRaceInfo(info);
        guiCtrl.raceInfoHolder.gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SetPause();
        }

        // The reset button appears only while the car's speed is below 1.
        guiCtrl.resetBtn.SetActive(vehicleController && vehicleController.speed < 1);
    }

    /// <summary>
    /// Both the Escape key and the continue button reach this toggle.
    /// </summary>
    public void SetPause()
    {
        isPause = !isPause;
        guiCtrl.Pause(isPause);
        if (isPause)
        {
            PauseTime();
        }
        else
        {
            UnpauseTime();
        }
    }

    private void PauseTime()
    {
        Time.timeScale = Constants.FREEZE_TIME;
        AudioListener.pause = true;
    }
    private void UnpauseTime()
    {
        Time.timeScale = 1;
        AudioListener.pause = false;
    }

    public void OnBtnRestart()
    {
        UnpauseTime();
        // The current scene's name is stored in PlayerPrefs, and the loading scene is opened
        // instead of reloading this one directly.
        PlayerPrefs.SetString(Constants.SCENE_TO_LOAD_PREF, SceneManager.GetActiveScene().name);
        SceneManager.LoadScene(Constants.LOAD_SCENE);
    }

    public void OnBtnGarage()
    {
        UnpauseTime();
        RALNEDEX.SceneLoader.LoadScene(RALNEDEX.OGScene.GARAGE);
    }

    public void OnBtnMenu()
    {
        if (AdsManager.Instance)
        {
            AdsManager.Instance.ShowAds(Location.MainMenu);
        }
        UnpauseTime();
        RALNEDEX.SceneLoader.LoadScene(RALNEDEX.OGScene.MENU);
    }

    public void OnBtnContinue()
    {
        SetPause();
    }

    public void SetCarDamage(bool damage)
    {
        // Only false does anything: it resets the damaged meshes; true leaves the car as it is.
        if (!damage && car)
        {
            car.GetComponent<VehicleDamage>().ResetMeshes();
        }
    }

    public void SetManualTransmission(bool manualTransmission)
    {
        GetComponent<InputManager3>().ManualTransmission = manualTransmission;
    }

    public void SetControlType(int controlType)
    {
        GetComponent<InputManager3>().ControlType = controlType;
    }

    public void OnBtnResetCar()
    {
        // With a 2 s delay and the last reset at 10 s, the next reset is accepted only once real
        // time passes 12 s.
        if (lastResetTime + resetCarDelaySeconds < Time.realtimeSinceStartup)
        {
            car.GetComponent<VehicleStandardInput>().ResetCar();
            lastResetTime = Time.realtimeSinceStartup;
        }
    }

    public void OnBtnChangeCam()
    {
        cameraController.NextCameraMode();
    }
    public void OnBtnEmergency()
    {
        carBehaviour.Emergency();
        guiCtrl.EmergencyPressed();
    }
    public void OnBtnLeftLight()
    {
        carBehaviour.LeftLight();
        guiCtrl.LeftLightPressed();
    }
    public void OnBtnRightLight()
    {
        carBehaviour.RightLight();
        guiCtrl.RightLightPressed();
    }
    public void OnBtnFrontLight()
    {
        carBehaviour.FrontLight();
        guiCtrl.FrontLightPressed();
    }
    public void OnBtnHorn()
    {
        carBehaviour.Horn();
    }
    public void OnBtnHornUp()
    {
        carBehaviour.HornStop();
    }
    public void OnBtnSirene()
    {
        carBehaviour.Siren();
    }

    public void OnRaceStartButtonClick()
    {
        // Needs the race panel to hold a RaceInfo, which Info_onRaceEnter sets.
        if (guiCtrl.raceInfoHolder && guiCtrl.raceInfoHolder.raceInfo)
        {
            SceneTransaction.Instance.Put(SPAWN_POSITION_TAG, guiCtrl.raceInfoHolder.raceInfo.spawnPoint.position);
            SceneTransaction.Instance.Put(SPAWN_ROTATION_TAG, guiCtrl.raceInfoHolder.raceInfo.spawnPoint.rotation);

            // load race scene
            RALNEDEX.SceneLoader.LoadScene(guiCtrl.raceInfoHolder.raceInfo.loadingScene);
        }
    }

    /// <summary>
    /// Requests a web page: on error it opens the no-connection dialog, otherwise the no-video
    /// dialog.
    /// </summary>
    System.Collections.IEnumerator CheckInternetConnection()
    {
        WWW www = new WWW("http://google.com");
        yield return www;
        if (www.error != null)
        {
            guiCtrl.noConnectionDialog.SetActive(true);
        }
        else
        {
            guiCtrl.noVideoDialog.SetActive(true);
        }
        www.Dispose();
    }

    public void OnBtnRefuel()
    {
        car.GetComponent<Gasoline>().OnBtnRefuel();
    }
    public void RefuelWithCans()
    {
        car.GetComponent<Gasoline>().RefuelWithCans();
    }
    public void OnFreightMissionComplete()
    {
        car.GetComponent<Gasoline>().BuyGasoline();
    }
    /// <summary>
    /// Makes the siren button visible, passes time to the horn, and shows the car's siren object if
    /// it has one.
    /// </summary>
    public void SirenTaked(float time = 0)
    {
        guiCtrl.sirenBtn.SetActive(true);
        carBehaviour.SetPoliceHorn(time);
        if (carBehaviour.sirenGO)
        {
            carBehaviour.sirenGO.SetActive(true);
        }
    }

    public Transform GetPlayerCar()
    {
        return car;
    }
}
