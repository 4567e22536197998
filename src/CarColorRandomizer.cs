/*
 * On enable, gives each child color changer a random color from randomColors when that list is
 * non-empty and enabled, and otherwise a random opaque RGB color.
 */
using UnityEngine;

public class CarColorRandomizer : MonoBehaviour 
{
	public bool useCustomColors = true;
	public Color[] randomColors = new Color[0];

	void OnEnable () 
	{
		foreach (CarColorChanger c in GetComponentsInChildren<CarColorChanger>())
		{
			if(randomColors.Length > 0 && useCustomColors)
			{
				// The integer Range excludes its upper bound, so the index always stays inside the
				// array.
				c.SetColor(randomColors[Random.Range(0, randomColors.Length)]);
			}
			else
			{
				c.SetColor(new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f)));
			}
		}
	}
}
