/*
 * Tracks the vehicle's fuel from 0 to 100, loading it from PlayerPrefs under prefsTag and draining
 * it each frame while spending is on. Refuelling adds 5 per second, and a full tank hides the
 * station for 30 seconds. The level is saved every 30 seconds and whenever spending resumes. Below
 * threshold the gauge turns the low colour and its tween plays. At zero, FuelEnded stops the
 * drain, flags the vehicle input and shows the help dialog.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Gasoline : MonoBehaviour
{
    [Range(0.0f, 100.0f)]
    public float gasoline;
    public string prefsTag = "gasoline";
    /// <summary>
    /// Units drained per second; at 0.05 a full tank lasts 2000 seconds.
    /// </summary>
    public float speedOfUse = 0.05f;

    [Range(0.0f, 50.0f)]
    public float threshold;

    Transform indicator;
    UnityEngine.UI.Image level;
    public Color normalLevelColor;
    public Color lowLevelColor;

    GameObject refuelWithCansDialog;
    GameObject helpWhenFuelEnded;

    float timeToSaveGasoline = 30.0f;
    float time;

    bool spend = true;
    bool lowerThanThreshold;

    /// <summary>
    /// Switching off calls Refuel, which saves and resumes draining. Switching on does not stop the
    /// drain, so the net gain at defaults is 4.95 per second.
    /// </summary>
    public bool Refueling
    {
        set
        {
            refueling = value;
            if (!refueling)
            {
                Refuel();
            }
        }
    }
    bool refueling;

    float timeToEnableGasStationPlace = 0.0f;
    GameObject gasStationPlace;

    GuiController3 guiCtrl;

    void Awake()
    {
        // The inspector value is only the fallback when nothing is saved.
        gasoline = PlayerPrefs.GetFloat(prefsTag, gasoline);
        guiCtrl = GameObject.FindGameObjectWithTag(Constants.MAIN_TAG).GetComponent<GuiController3>();
        if (guiCtrl)
        {
            indicator = guiCtrl.gasIndicator;
            level = guiCtrl.gasLevel;
            refuelWithCansDialog = guiCtrl.refuelWithCansDialog;
            helpWhenFuelEnded = guiCtrl.helpWhenFuelEnded;
        }
    }

    IEnumerator Start()
    {
        time = timeToSaveGasoline;

        yield return null;

        if (gasoline < threshold)
        {
            if (gasoline <= 0f)
            {
                FuelEnded();
            }
            
            // Sets the gauge state once at start; after this Update changes it only when the level
            // crosses threshold.
            lowerThanThreshold = true;
            level.color = lowLevelColor;
            level.rectTransform.DOPlay();
        }
        else
        {
            lowerThanThreshold = false;
            level.color = normalLevelColor;
            level.rectTransform.DOPause();
        }
    }

    void Update()
    {
        if (spend)
        {
            gasoline -= Time.deltaTime * speedOfUse;
            time -= Time.deltaTime;
            if (time < 0.0f)
            {
                time = timeToSaveGasoline;
                PlayerPrefs.SetFloat(prefsTag, gasoline);
            }
            Vector3 scale = indicator.localScale;
            // The indicator's width follows the level; 40 gives a horizontal scale of 0.4.
            scale.x = gasoline / 100;
            indicator.localScale = scale;
            if (gasoline < threshold)
            {
                if (gasoline <= 0f)
                {
                    // FuelEnded turns spending off, so this block is not entered again until
                    // Refuel.
                    FuelEnded();
                }
                // The flag makes the colour and tween change only on the frame the level crosses
                // threshold, not every frame.
                if (!lowerThanThreshold)
                {
                    lowerThanThreshold = true;
                    level.color = lowLevelColor;
                    level.rectTransform.DOPlay();
                }
            }
            else
            {
                if (lowerThanThreshold)
                {
                    lowerThanThreshold = false;
                    level.color = normalLevelColor;
                    level.rectTransform.DOPause();
                }
            }
        }

        if (refueling)
        {
            gasoline += Time.deltaTime * 5.0f;
            gasoline = Mathf.Clamp(gasoline, 0, 100.0f);
            // Clamp returns exactly 100 once the level reaches it, so this equality holds. The
            // station's parent is then hidden so the full tank does not refuel again straight
            // away.
            if (gasoline == 100.0f)
            {
                Refueling = false;
                gasStationPlace = FindObjectOfType<GasStationPlace>().transform.parent.gameObject;
                gasStationPlace.SetActive(false);
                timeToEnableGasStationPlace = 30.0f;
            }
        }

        // Counts down the 30 seconds and then shows the station again.
        if (timeToEnableGasStationPlace > 0.0f)
        {
            timeToEnableGasStationPlace -= Time.deltaTime;
            if (timeToEnableGasStationPlace <= 0.0f && gasStationPlace)
            {
                gasStationPlace.SetActive(true);
            }
        }
    }

    public void BuyGasoline()
    {
        gasoline = 100;
        Refuel();
    }

    public void RefuelWithCans()
    {
        // Refilling with cans is only offered once the level is below threshold.
        if (!lowerThanThreshold) { return; }
        refuelWithCansDialog.SetActive(true);
        helpWhenFuelEnded.SetActive(false);
    }

    public void OnBtnRefuel()
    {
        if (AdsManager.Instance && !AdsManager.Instance.ShowAdsReward())
        {
            GameController3 ctrl = GameObject.FindGameObjectWithTag(Constants.MAIN_TAG).GetComponent<GameController3>();
            // Asks GameController3 by method name to check the connection when the rewarded ad
            // could not be shown.
            ctrl.SendMessage("CheckInternetConnection");
        }
    }

    public void FuelReward()
    {
        // Adds 20 units without going past 100, so 90 becomes 100.
        gasoline += 20.0f;
        gasoline = Mathf.Clamp(gasoline, 0, 100.0f);
        Refuel();
    }

    public void SpendGasoline(bool _spend)
    {
        spend = _spend;
    }

    private void FuelEnded()
    {
        SpendGasoline(false);
        // Pinned to zero, because the drain can overshoot below zero within a frame.
        gasoline = 0f;
        GetComponent<EVP.VehicleStandardInput>().FuelEnded = true;
        helpWhenFuelEnded.SetActive(true);
        level.rectTransform.DOPause();
    }

    private void Refuel()
    {
        // Spending resumes even at zero fuel; the next frame then ends the fuel again.
        SpendGasoline(true);
        PlayerPrefs.SetFloat(prefsTag, gasoline);
        GetComponent<EVP.VehicleStandardInput>().FuelEnded = false;
        helpWhenFuelEnded.SetActive(false);
    }
}
