/*
 * Requests an ad for the configured location once when the object starts, if an AdsManager exists.
 */
using UnityEngine;

public class AdsRunAtStart : MonoBehaviour {
	public Location loc;

	void Start () {
		if (AdsManager.Instance) {
			AdsManager.Instance.ShowAds(loc);
		}
	}	
}
