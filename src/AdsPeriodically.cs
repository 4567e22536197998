/*
 * Repeatedly asks AdsManager to show ads for a location. The first request comes after
 * firstAdShowTime seconds, later ones every timeToShowAds seconds as set in the inspector.
 */
using UnityEngine;

public class AdsPeriodically : MonoBehaviour {
	public float timeToShowAds;
	public Location loc;
	public float firstAdShowTime = 30;
	float initTimeToShowAds;

	void Start() {
		initTimeToShowAds = timeToShowAds;
		timeToShowAds = firstAdShowTime;
	}

	void Update() {
		timeToShowAds -= Time.deltaTime;
		if (timeToShowAds < 0) {
			if (AdsManager.Instance) {
				AdsManager.Instance.ShowAds(loc);
			}
			timeToShowAds = initTimeToShowAds;
		}
	}
}
