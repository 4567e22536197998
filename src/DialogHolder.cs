/*
 * Gives a dialog an Image slot; the garage's video dialog fills it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogHolder : MonoBehaviour
{
	public Image image;
}
