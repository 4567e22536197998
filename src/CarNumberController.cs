/*
 * Writes the same number string to every CarNumber in the array.
 */
using UnityEngine;

public class CarNumberController : MonoBehaviour
{
	public CarNumber[] carNumbers = new CarNumber[0];

	public void SetNumber(string number)
	{
		foreach (CarNumber n in carNumbers)
		{
			n.SetText(number);
		}
	}
}
