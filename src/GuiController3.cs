/*
 * Holds the in-game HUD references that other scripts reach through it, such as the fuel gauge and
 * dialogs Gasoline picks up in Awake. Light buttons keep their on/off state in their tint alone.
 * Left, right and emergency are mutually exclusive, while the front light toggles on its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuiController3 : MonoBehaviour
{
    public GameObject btnPause;
    public GameObject pauseGui;
    public GameObject resetBtn;
    public GameObject sirenBtn;

    public Image emergencyBtn;
    public Image leftLightBtn;
    public Image rightLightBtn;
    public Image frontLightBtn;

    public Color emergencyBtnColor;
    public Color turnLightBtnColor;
    public Color frontLightBtnColor;
    public Color inactiveBtnColor;

    public GameObject selectControlGui;

    public Transform gasIndicator;
    public Image gasLevel;

    public GameObject refuelWithCansDialog;

    public GameObject noConnectionDialog;
    public GameObject noVideoDialog;

    public GameObject helpWhenFuelEnded;

    [Space]
    public RaceInfoHolder raceInfoHolder;

    public void Pause (bool pause)
    {
        // The pause button and pause menu are always in opposite states.
        btnPause.SetActive(!pause);
        pauseGui.SetActive(pause);
    }

    void Start()
    {
        if (selectControlGui)
        {
            selectControlGui.SetActive(true);
        }
        sirenBtn.SetActive(true);
        // Race info starts hidden whatever its state in the scene.
        raceInfoHolder.gameObject.SetActive(false);
    }

    public void LeftLightPressed()
    {
        // The state is read from the tint, so inactiveBtnColor must differ from the active colours
        // or the toggle can never turn off. Pressing left also clears right and emergency.
        if (leftLightBtn.color == inactiveBtnColor)
        {
            leftLightBtn.color = turnLightBtnColor;
        }
        else
        {
            leftLightBtn.color = inactiveBtnColor;
        }

        rightLightBtn.color = inactiveBtnColor;
        emergencyBtn.color = inactiveBtnColor;
    }

    public void RightLightPressed()
    {
        if (rightLightBtn.color == inactiveBtnColor)
        {
            rightLightBtn.color = turnLightBtnColor;
        }
        else
        {
            rightLightBtn.color = inactiveBtnColor;
        }

        leftLightBtn.color = inactiveBtnColor;
        emergencyBtn.color = inactiveBtnColor;
    }

    public void EmergencyPressed()
    {
        // Turning emergency on or off always clears both turn lights.
        if (emergencyBtn.color == inactiveBtnColor)
        {
            emergencyBtn.color = emergencyBtnColor;
        }
        else
        {
            emergencyBtn.color = inactiveBtnColor;
        }
        leftLightBtn.color = inactiveBtnColor;
        rightLightBtn.color = inactiveBtnColor;
    }

    public void FrontLightPressed()
    {
        // Independent of the other three; nothing here clears it.
        if (frontLightBtn.color == inactiveBtnColor)
        {
            frontLightBtn.color = frontLightBtnColor;
        }
        else
        {
            frontLightBtn.color = inactiveBtnColor;
        }
    }
}
