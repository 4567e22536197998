using System;
using UnityEngine;

public class ToggleHands : MonoBehaviour
{
	const string HANDS_VISIBLE_PREF = "hands_visible";

	public static event Action<bool> OnHandsVisibilityChanged;

	/// <summary>
	/// True when nothing is saved.
	/// </summary>
	public static bool IsHandsVisible ()
	{
		return ExtendedPrefs.GetBool(HANDS_VISIBLE_PREF, true);
	}

	/// <summary>
	/// Handler of the settings toggle: saves the choice and tells the cars.
	/// </summary>
	public void OnToggleChanged (bool isVisible)
	{
		ExtendedPrefs.SetBool(HANDS_VISIBLE_PREF, isVisible);
		if (OnHandsVisibilityChanged != null) {
			OnHandsVisibilityChanged(isVisible);
		}
	}
}
