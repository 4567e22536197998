/*
 * Slots for the garage's time-lock dialog: the colour, its image and remaining-time text.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeDialogHolder : MonoBehaviour
{
	public AvailableColors.ColorState colorState;
	public Image image;
	public Text timeRemainingText;
}
