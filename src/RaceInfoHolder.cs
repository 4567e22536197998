/*
 * Holds one RaceInfo for the GUI's race panel; SetRaceInfo replaces it.
 */
using UnityEngine;

public class RaceInfoHolder : MonoBehaviour
{
	public RaceInfo raceInfo;

	public void SetRaceInfo(RaceInfo info)
	{
		raceInfo = info;
	}
}
