/*
 * Two settings live only in PlayerPrefs, so every get reads and every set writes: manual
 * transmission (default off) and control type (default 0).
 */
using UnityEngine;

public class InputManager3 : MonoBehaviour
{
	const string MANUAL_TRANSMISSION_PREF = "manual_transmission";
	const string CONTROL_TYPE_PREF = "control_type";

	public bool ManualTransmission
	{
		get { return ExtendedPrefs.GetBool(MANUAL_TRANSMISSION_PREF, false); }
		set { ExtendedPrefs.SetBool(MANUAL_TRANSMISSION_PREF, value); }
	}

	public int ControlType
	{
		get { return PlayerPrefs.GetInt(CONTROL_TYPE_PREF, 0); }
		set { PlayerPrefs.SetInt(CONTROL_TYPE_PREF, value); }
	}
}
