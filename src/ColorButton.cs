/*
 * UI entry for one color choice holding its button, image, time label and lock overlay; SetLocked
 * shows or hides the overlay when one is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorButton : MonoBehaviour {

	public Button button;
	public Image image;
	public AvailableColors.ColorState colorEntity { get; set; }
	public GameObject lockObject;
	public Text timeText;

	public void SetLocked(bool value) {
	    if (lockObject) {
	    lockObject.SetActive(value);
    }
	}
}
