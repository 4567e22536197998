using RALNEDEX;
using UnityEngine;

/// <summary>
/// A race entry on the free-ride map; tells its listeners when the player drives in or out.
/// </summary>
public class RaceInfo : MonoBehaviour
{
	public delegate void RaceDelegate(RaceInfo info);

	/// <summary> Where the car reappears on this map after the race. </summary>
	public Transform spawnPoint;
	public OGScene loadingScene = OGScene.RACE_1;

	public event RaceDelegate onRaceEnter;
	public event RaceDelegate onRaceExit;

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player" && onRaceEnter != null)
		{
			onRaceEnter(this);
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.tag == "Player" && onRaceExit != null)
		{
			onRaceExit(this);
		}
	}
}
