/*
 * Drives a vehicle's light and sound extras: turn signals and hazards, day or night front lights,
 * a brake light, a siren object and a horn. The horn clip switches between a regular clip and a
 * cycling set of police clips. Start sets the lights off and creates the AudioSource through
 * SetRegularHorn, which Horn and HornStop rely on. It also follows the ToggleHands visibility
 * event to show or hide the hands object, unsubscribing in OnDestroy.
 */
using UnityEngine;

public class CarBehaviour : MonoBehaviour
{

	public GameObject leftLight;
	public GameObject rightLight;
	public GameObject stopLight;
    public GameObject frontLights;
    [Space]
    public GameObject frontDayLights;
    public GameObject frontNightLights;
	public GameObject sirenGO;
	public float sirenTime;
	public AudioClip regularHornClip;
	public AudioClip[] policeHornClip;
	public AudioClip sirenClip;
	[Space]
	public GameObject hands;

	bool emergencyOn;
	bool leftLightOn;
	bool rightLightOn;
    bool frontLightOn;
	bool sirenTaked;
	int curPoliceHornClip;
	AudioSource audioSource;
	EVP.VehicleController controller;

	float sirenTimer;
	[Range(0, 10)]
	public float stopSpeedTreshold = 0.1f;

	void Start() {
		leftLight.SetActive(emergencyOn);
		rightLight.SetActive(emergencyOn);
        frontLights.SetActive(frontLightOn);
		if (sirenGO) {
			sirenGO.SetActive(false);
		}
		SetRegularHorn();
		controller = GetComponent<EVP.VehicleController>();
		ToggleHands.OnHandsVisibilityChanged += ToggleHands_OnHandsVisibilityChanged;
		if (this.hands) {
			this.hands.SetActive (ToggleHands.IsHandsVisible ());
		}
	}

	void OnDestroy() {
		ToggleHands.OnHandsVisibilityChanged -= ToggleHands_OnHandsVisibilityChanged;
	}

	void ToggleHands_OnHandsVisibilityChanged (bool isVisible)
	{
		if (this.hands) {
			this.hands.SetActive (isVisible);
		}
	}

    /// <summary>
    /// Points frontLights at the day or night set, hides the other set and gives the chosen one the
    /// current on/off state. FrontLight then toggles the right set.
    /// </summary>
    public void SetLightType (LightType type)
    {
        frontLights = type == LightType.DAY ? frontDayLights : frontNightLights;
        (type == LightType.DAY ? frontNightLights : frontDayLights).SetActive(false);
        frontLights.SetActive(frontLightOn);
    }

	public void Emergency() {
		Emergency(!emergencyOn);
	}

	/// <summary>
	/// Switching hazards cancels any turn signal and drives both indicator objects with the new
	/// value.
	/// </summary>
	public void Emergency(bool value) {
				rightLightOn = false;
				leftLightOn = false;
				leftLight.SetActive(emergencyOn);
				rightLight.SetActive(emergencyOn);        
		emergencyOn = value;
				leftLight.SetActive(emergencyOn);
				rightLight.SetActive(emergencyOn);        
	}

	public void LeftLight() {
		LeftLight(!leftLightOn);
	}

	/// <summary>
	/// A left signal cancels hazards and the right signal; only the left object follows value.
	/// </summary>
	public void LeftLight(bool value) {	        
        emergencyOn = false;
		rightLightOn = false;
		rightLight.gameObject.SetActive(false);
		leftLightOn = value;		
        leftLight.SetActive(leftLightOn);
	}

	public void RightLight() {
		RightLight(!rightLightOn);
	}

	public void RightLight(bool value) {	       
        emergencyOn = false;
		leftLightOn = false;
		leftLight.SetActive(false);
		rightLightOn = value;		
        rightLight.gameObject.SetActive(rightLightOn);		
	}

    public void FrontLight()
    {
        FrontLight(!frontLightOn);
    }

    public void FrontLight(bool value)
    {
        frontLightOn = value;
        frontLights.SetActive(frontLightOn);        
    }

	/// <summary>
	/// While the siren is active, each press steps to the next police clip, wrapping to 0 after the
	/// last; with 3 clips the index runs 1, 2, 0. The clip loops until HornStop.
	/// </summary>
	public void Horn () {
		if (sirenGO && sirenGO.activeSelf) {			
			if (++curPoliceHornClip == policeHornClip.Length) {
				curPoliceHornClip = 0;		
			}			
			audioSource.clip = policeHornClip[curPoliceHornClip];
		}
		audioSource.loop = true;
		audioSource.Play();				
	}
	public void HornStop () {		
		audioSource.Stop();
		audioSource.loop = false;
	}

	/// <summary>
	/// Toggles the siren object, and switching it off restores the regular horn clip. Without a
	/// siren object nothing happens.
	/// </summary>
	public void Siren() {
		if (sirenGO) {
			sirenGO.SetActive(!sirenGO.activeSelf);
			if (!sirenGO.activeSelf) {
				SetRegularHorn();
			}
		}
	}
	/// <summary>
	/// Advances the police clip as Horn does and stores a timer; a time of 0 means sirenTime is
	/// used.
	/// </summary>
	public void SetPoliceHorn(float time = 0) {
		if (!audioSource) {
			audioSource = gameObject.AddComponent<AudioSource>();
		}
		if (++curPoliceHornClip == policeHornClip.Length) {
			curPoliceHornClip = 0;		
		}
		audioSource.clip = policeHornClip[curPoliceHornClip];
		sirenTaked = true;
		sirenTimer = time == 0 ? sirenTime : time;
	}

	public void SetRegularHorn() {
		if (!audioSource) {
			audioSource = gameObject.AddComponent<AudioSource>();
		}
		audioSource.playOnAwake = false;
		audioSource.clip = regularHornClip;
	}

	/// <summary>
	/// The brake light is on when throttle is below 0.001 and the car is braking or nearly stopped.
	/// With stopSpeedTreshold 0.1 and speed -0.05 it lights even without brake input. It stays off
	/// when no VehicleController was found.
	/// </summary>
	void Update() {
		if (stopLight) {
			stopLight.SetActive(controller && controller.throttleInput < 0.001f &&
								(controller.brakeInput > 0 || Mathf.Abs(controller.speed) < stopSpeedTreshold));
		}
	}

}
