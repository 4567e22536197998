/// <summary>
/// Three ad networks, one for each ad SDK the game calls.
/// </summary>
public enum Ads
{
	AdColony,
	UnityAds,
	Chartboost
}
