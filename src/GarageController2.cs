/*
 * Runs the garage screen, showing one car at a time from the children of carContainer and letting
 * the player pick its paint and number plate. UpdateCurrentCar is the hub: it shows the car at
 * currentCarIndex, applies the saved number and colour, toggles the lock and start widgets, then
 * rebuilds the navigation and colour buttons. Locked colours open a dialog chosen by lock type;
 * for ad-locked and timed colours the clicked state is kept in tempState until the ads reward
 * event unlocks it. A coroutine refreshes countdown labels every second and can reset the saved
 * colour when it is locked. Choices are persisted through PlayerInfo.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class GarageController2 : MonoBehaviour
{
    /// <summary>
    /// Tint of the spray button while the colour panel is hidden; pressedSprayColor is used while
    /// it is shown.
    /// </summary>
    public Color defaultSprayColor = Color.white;
    public Color pressedSprayColor = Color.black;
    public GameObject dialogNoConnection;
    public GameObject dialogNoVideo;
    public GameObject dialogShowVideo;
    public GameObject dialogTimeRemain;

    [Space]
    public GameObject btnNext;
    public GameObject btnPrevious;
    public GameObject startButton;
    public GameObject lockObject;
    public Transform colorButtons;

    [Space]
    public UnityEngine.UI.Image sprayButton;

    [Space]
    public Transform carContainer;

    [Space]
    public GameObject colorButtonPrefab;

    [Space]
    public InputField numberField;

    /// <summary>
    /// Starts empty, so the per-second refresh has nothing to walk until UpdateColors builds an
    /// array for the current car. Each rebuild replaces the array.
    /// </summary>
    protected ColorButton[] buttons = new ColorButton[0];
    protected int currentCarIndex;
    protected GameObject currentCar;
    protected CarNumberController carNumberController;
    protected TimeDialogHolder dialogHolder;

    /// <summary>
    /// Colour waiting for an ad reward, set only by clicks on ByAd or Timed colours and read by the
    /// reward handler.
    /// </summary>
    private AvailableColors.ColorState tempState;
    private int tempButtonIndex = -1;
    /// <summary>
    /// Start point for ByTime locks: such a colour stays locked until lockHours after this tick
    /// value.
    /// </summary>
    private long firstLaunchDate;

    /// <summary>
    /// When assigned, shows the ByTime remaining-time sum term by term for the button at
    /// updateIndex.
    /// </summary>
    public Text updateText;
    public int updateIndex;

    void Start()
    {
        // Fetched before the timer coroutine starts, because each refresh writes into this holder
        // whenever the time dialog is open.
        dialogHolder = dialogTimeRemain.GetComponent<TimeDialogHolder>();
        currentCarIndex = PlayerInfo.CurrentCarIndex;
        UpdateCurrentCar();
        if (AdsManager.Instance)
        {
            AdsManager.Instance.OnPlayerReward += AdsManager_Instance_OnPlayerReward;
        }
        // Read after the first UpdateCurrentCar, so the button pass inside that call still sees
        // zero here. UpdateTimers, started next, runs one pass at once with the loaded value.
        firstLaunchDate = PlayerInfo.FirstLaunchDate;

        StartCoroutine(UpdateTimers());
    }

    /// <summary>
    /// Does nothing until a ByAd or Timed colour has been clicked. Otherwise it unlocks that
    /// colour, saves it as the car's colour and rebuilds the screen so the new paint and unlocked
    /// button show.
    /// </summary>
    void AdsManager_Instance_OnPlayerReward()
    {
        if (tempState != null)
        {
            tempState.MakeAvailable();
            PlayerInfo.SetCarColor(currentCarIndex, tempState.color);
            // Stores the state's own colorNumber here, while a direct click stores the button
            // position.
            PlayerInfo.SetCarColorIndex(currentCarIndex, tempState.colorNumber);
            UpdateCurrentCar();
        }
    }

    void OnDestroy()
    {
        // Leaving the garage ends the subscription, so a reward in another scene does not reach it.
        if (AdsManager.Instance)
        {
            AdsManager.Instance.OnPlayerReward -= AdsManager_Instance_OnPlayerReward;
        }
    }

	public void OnPurchaseComplete(Product product)
	{
		// Matches the purchased product by its store-specific id; other products leave ads as they
		// are.
		if( "no_ads".Equals( product.definition.storeSpecificId ))
		{
			AdsManager.AdsEnabled = false;
		}
	}

    public void OnBtnExit()
    {
        SceneManager.LoadScene(Constants.MENU_SCENE, LoadSceneMode.Single);
    }

    /// <summary>
    /// Closes any open notice dialog, then paints the car with the clicked colour even if it is
    /// locked, as a preview. An available colour is saved and the screen rebuilt. A locked one
    /// opens the dialog for its lock type, and the preview stays until UpdateCurrentCar reapplies
    /// the saved colour. ByDonate opens nothing.
    /// </summary>
    public void OnColorButtonClick(int index)
    {
        if (dialogTimeRemain.activeSelf)
            dialogTimeRemain.SetActive(false);
        if (dialogNoConnection.activeSelf)
            dialogNoConnection.SetActive(false);
        if (dialogNoVideo.activeSelf)
            dialogNoVideo.SetActive(false);
        AvailableColors.ColorState state = buttons[index].colorEntity;
        currentCar.GetComponent<CarPainter>().SetColor(state);
        if (state.IsAvailable())
        {
            PlayerInfo.SetCarColor(currentCarIndex, state.color);
            // Saves the button position, which UpdateCurrentCar uses to index the car's colors
            // array.
            PlayerInfo.SetCarColorIndex(currentCarIndex, index);
            UpdateCurrentCar();
        }
        else
        {
            switch (state.lockType)
            {
                case AvailableColors.LockType.ByAd:
                    // Remembered so the ads reward handler knows which colour to unlock.
                    tempState = state;
                    tempButtonIndex = index;
                    DialogHolder dh = dialogShowVideo.GetComponent<DialogHolder>();
                    dh.image.sprite = state.sprite;
                    dh.image.color = state.color;
                    dialogShowVideo.SetActive(true);
                    break;
                case AvailableColors.LockType.ByDonate:
                    break;
                case AvailableColors.LockType.ByTime:
                    dialogTimeRemain.SetActive(true);
                    // Passing the state stores it in the dialog holder, so the per-second refresh
                    // keeps counting down this colour.
                    UpdateTimeRemainDialog(state);
                    break;
                case AvailableColors.LockType.Timed:
                    tempState = state;
                    tempButtonIndex = index;
                    dh = dialogShowVideo.GetComponent<DialogHolder>();
                    dh.image.sprite = state.sprite;
                    dh.image.color = state.color;
                    dialogShowVideo.SetActive(true);
                    break;
            }
        }
    }

    public void OnApplyWatchingRewardVideo()
    {
        // Only a failed attempt to show the rewarded ad leads to the connection probe, which then
        // picks between the no-connection and no-video dialogs. Without an AdsManager nothing
        // happens.
        if (AdsManager.Instance && !AdsManager.Instance.ShowAdsReward())
        {
            StartCoroutine(CheckInternetConnection());
        }
    }

    public void OnSprayButtonPressed()
    {
        if (colorButtons.gameObject.activeSelf)
        {
            HideColorPanel();
        }
        else
        {
            ShowColorPanel();
        }
    }

    public void ShowColorPanel()
    {
        colorButtons.gameObject.SetActive(true);
        sprayButton.color = pressedSprayColor;
    }

    public void HideColorPanel()
    {
        colorButtons.gameObject.SetActive(false);
        sprayButton.color = defaultSprayColor;
    }

    public void OnCloseDialog()
    {
        // Reapplies the saved colour, which undoes a locked colour previewed by
        // OnColorButtonClick.
        UpdateCurrentCar();
    }

    public void Next()
    {
        if (currentCar)
        {
            // The outgoing car is hidden here because UpdateCurrentCar only activates the new one.
            currentCar.SetActive(false);
        }
        // No bounds check here; staying in range depends on UpdateButtons hiding btnNext on the
        // last car.
        currentCarIndex++;
        PlayerInfo.CurrentCarIndex = currentCarIndex;
        UpdateCurrentCar();
    }

    public void Previous()
    {
        if (currentCar)
        {
            currentCar.SetActive(false);
        }
        currentCarIndex--;
        PlayerInfo.CurrentCarIndex = currentCarIndex;
        UpdateCurrentCar();
    }

    protected void UpdateButtons()
    {
        // With 3 cars, index 2 hides Next (2 < 2 is false) and index 0 hides Previous.
        btnNext.SetActive(currentCarIndex < carContainer.childCount - 1);
        btnPrevious.SetActive(currentCarIndex > 0);
    }

    private void UpdateCurrentCar()
    {
        // An index at or past the child count yields no car. The car-specific block is then
        // skipped, but the buttons are still refreshed.
        currentCar = carContainer && carContainer.childCount >= 0 && currentCarIndex < carContainer.childCount ? carContainer.GetChild(currentCarIndex).gameObject : null;
        if (currentCar)
        {
            currentCar.SetActive(true);
            carNumberController = currentCar.GetComponent<CarNumberController>();
            if (carNumberController)
            {
                string carNumber = PlayerInfo.CurrentCarNumber;
                if (numberField)
                {
                    numberField.text = carNumber;
                }
                carNumberController.SetNumber(carNumber);
            }
            AvailableColors colors = currentCar.GetComponent<AvailableColors>();
            if (colors)
            {
                int savedIndex = PlayerInfo.CurrentCarColorIndex;
                // Falls back to colour 0 when the saved index is out of range or its colour is
                // locked. For example, a saved 7 with 5 colours becomes 0.
                if (savedIndex < 0 || savedIndex >= colors.colors.Length || !colors.colors[savedIndex].IsAvailable())
                {
                    PlayerInfo.SetCarColorIndex(currentCarIndex, 0);
                }
                // Reads the index back from PlayerInfo, not savedIndex, so a reset made just above
                // is the one applied.
                currentCar.GetComponent<CarPainter>().SetColor(colors.colors[PlayerInfo.CurrentCarColorIndex]);
            }
            CarLocker cl = currentCar.GetComponent<CarLocker>();
            // A car without a CarLocker counts as unlocked, which shows Start and hides the lock
            // overlay.
            bool locked = cl && cl.IsLocked;
            lockObject.SetActive(locked);
            startButton.SetActive(!locked);
        }
        UpdateButtons();
        UpdateColors();
    }

    protected void UpdateColors()
    {
        // Destroy takes effect after the frame, so childCount and GetChild stay stable during this
        // loop.
        for (int i = 0; i < colorButtons.childCount; i++)
        {
            Destroy(colorButtons.GetChild(i).gameObject);
        }
        int index = 0;
        AvailableColors colors = currentCar.GetComponent<AvailableColors>();
        if (colors == null)
        {
            return;
        }
        AvailableColors.ColorState[] colorStates = colors.colors;
        buttons = new ColorButton[colorStates.Length];
        foreach (AvailableColors.ColorState state in colorStates)
        {
            GameObject colorButton = Instantiate(colorButtonPrefab, colorButtons, false);
            // A per-iteration copy, so each listener calls back with its own button position and
            // not the loop's final count.
            int columnIndex = index;
            ColorButton cb = colorButton.GetComponent<ColorButton>();
            cb.image.sprite = state.sprite;
            cb.image.color = state.color;
            cb.button.onClick.AddListener(() =>
            {
                OnColorButtonClick(columnIndex);
            });

            // A ByAd colour whose reward was already received for this car and slot is unlocked on
            // the shared ColorState object itself, so the change persists for the rest of the
            // scene.
            if (state.lockType == AvailableColors.LockType.ByAd && PlayerInfo.IsRewardRecieved(currentCarIndex, index))
            {
                state.lockType = AvailableColors.LockType.None;
            }
            cb.lockObject.SetActive(!(state.lockType == AvailableColors.LockType.None));
            cb.colorEntity = state;
            buttons[index] = cb;
            index++;
        }

        UpdateColorButtons();
    }

    public void OnPlayButtonClick()
    {
        RALNEDEX.SceneLoader.LoadScene(RALNEDEX.OGScene.LEVEL_1, fadeIn: true, fadeOut: true);
    }

    /// <summary>
    /// Runs on every timer tick and after each rebuild. An available Timed colour shows minutes and
    /// seconds left: 754 s gives "12:34", and minutes do not wrap, so 75 minutes gives "75:00". A
    /// locked ByTime colour shows hours, minutes and seconds: 3 h 5 min 9 s gives "03:05:09".
    /// </summary>
    private void UpdateColorButtons()
    {
        // All times here are DateTime ticks.
        long curDate = System.DateTime.Now.Ticks;
        int curColorIndex = PlayerInfo.CurrentCarColorIndex;
        int index = 0;
        foreach (ColorButton cb in buttons)
        {
            AvailableColors.ColorState state = cb.colorEntity;
            long remainingTicks = GetRemainingTime(state, index);
            if (state.IsAvailable())
            {
                cb.SetLocked(false);
                cb.timeText.text = cb.colorEntity.lockType == AvailableColors.LockType.Timed
                    ?string.Format("{0:00}:{1:00}",
                    remainingTicks / TimeSpan.TicksPerMinute, remainingTicks % TimeSpan.TicksPerMinute / TimeSpan.TicksPerSecond) : string.Empty;
            }
            else
            {
                cb.SetLocked(true);
                cb.timeText.text = cb.colorEntity.lockType == AvailableColors.LockType.ByTime
                    ? string.Format("{0:00}:{1:00}:{2:00}",
                    remainingTicks / TimeSpan.TicksPerHour, remainingTicks % TimeSpan.TicksPerHour / TimeSpan.TicksPerMinute, remainingTicks % TimeSpan.TicksPerMinute / TimeSpan.TicksPerSecond)
                    : string.Empty;
                if (index == curColorIndex)
                {
                    // If the car's saved colour is found locked, it falls back to 0 and
                    // UpdateCurrentCar rebuilds the buttons and calls this method again. This
                    // outer loop goes on over the array it started with.
                    PlayerInfo.SetCarColorIndex(currentCarIndex, 0);
                    UpdateCurrentCar();
                }
            }
            if (updateText && index == updateIndex)
            {
                // The same sum GetRemainingTime uses for ByTime, written out for the updateText
                // display.
                long ticksToFullUnlock = (long)(cb.colorEntity.lockHours * TimeSpan.TicksPerHour) + firstLaunchDate - curDate;
                updateText.text = string.Format("{0} + {1} - {2} = {3}", (long)(cb.colorEntity.lockHours * TimeSpan.TicksPerHour), PlayerInfo.FirstLaunchDate, System.DateTime.Now.Ticks, ticksToFullUnlock);
            }
            index++;
        }

        if (dialogTimeRemain.activeSelf)
        {
            UpdateTimeRemainDialog();
        }
    }

    /// <summary>
    /// With a state, the holder switches to that colour. With none, it keeps counting the one
    /// stored earlier, so a colour must have been stored before the first call without a state.
    /// </summary>
    private void UpdateTimeRemainDialog(AvailableColors.ColorState state = null)
    {
        if (state != null)
        {
            dialogHolder.colorState = state;
        }
        long remainingTicks = GetRemainingTime(dialogHolder.colorState);
        dialogHolder.image.color = dialogHolder.colorState.color;
        dialogHolder.timeRemainingText.text = string.Format("{0:00}:{1:00}:{2:00}",
                    remainingTicks / TimeSpan.TicksPerHour, remainingTicks % TimeSpan.TicksPerHour / TimeSpan.TicksPerMinute, remainingTicks % TimeSpan.TicksPerMinute / TimeSpan.TicksPerSecond);
    }

    IEnumerator CheckInternetConnection()
    {
        // Any request error counts as no connection; a successful response means the ad itself was
        // unavailable.
        WWW www = new WWW("http://google.com");
        yield return www;
        if (www.error != null)
        {
            dialogNoConnection.SetActive(true);
        }
        else
        {
            dialogNoVideo.SetActive(true);
        }
        www.Dispose();
    }

    /// <summary>
    /// Refreshes the buttons, waits one second and starts a fresh copy of itself. The chain ends
    /// only when the coroutine is stopped with this object, for example on deactivation or
    /// destruction.
    /// </summary>
    IEnumerator UpdateTimers()
    {
        UpdateColorButtons();
        yield return new WaitForSeconds(1);
        StartCoroutine(UpdateTimers());
    }

    /// <summary>
    /// Unlocks the button at colorNum, clears the lock on its ColorState and closes the time dialog
    /// if open.
    /// </summary>
    public void OpenedTimeColor(int colorNum)
    {
        ColorButton cb = buttons[colorNum];
        cb.SetLocked(false);
        cb.colorEntity.lockType = AvailableColors.LockType.None;
        if (dialogTimeRemain.activeSelf)
            dialogTimeRemain.SetActive(false);
    }

    /// <summary>
    /// ByTime gives lockHours after the first launch minus now: lockHours 2, launched at T, now T +
    /// 30 min gives 1.5 h of ticks. Timed gives unlockedMinutes after the last timed reward for
    /// this car and slot. Other lock types give 0. The dialog path passes no index, which only
    /// affects Timed colours.
    /// </summary>
    protected long GetRemainingTime(AvailableColors.ColorState colorState, int index = 0)
    {
        switch (colorState.lockType)
        {
            case AvailableColors.LockType.ByTime:
                return (long)(colorState.lockHours * TimeSpan.TicksPerHour)
                    + firstLaunchDate
                    - System.DateTime.Now.Ticks;
            case AvailableColors.LockType.Timed:
                return (long)(colorState.unlockedMinutes * TimeSpan.TicksPerMinute)
                   + PlayerInfo.GetLastTimedRewardTime(currentCarIndex, index)
                   - System.DateTime.Now.Ticks;
        }
        return 0;
    }

    public void OnCarNumberChanged(string text)
    {
        // Updates the plate live while typing; the text is saved only when editing finishes.
        carNumberController.SetNumber(text);
    }

    public void OnCarNumberChangeFinished(string text)
    {
        PlayerInfo.SetCarNumber(currentCarIndex, text);
    }

    public void OnRateButtonClick()
    {
        if (AdsManager.Instance)
        {
            AdsManager.Instance.OpenMarketPage();
        }
    }
}
