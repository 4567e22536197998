/*
 * Saves a locked flag under prefsTag and treats the car as locked until a value is stored.
 */
using UnityEngine;

public class CarLocker : MonoBehaviour
{
	public string prefsTag = "locked";

	public bool IsLocked { 
		get{
			return ExtendedPrefs.GetBool (prefsTag, true);
		}
		set{
			ExtendedPrefs.SetBool (prefsTag, value);
		}
	}

	public void SetCarLocked(bool value)
	{
		IsLocked = value;
	}
}
