/*
 * Ad controller kept alive as one persistent instance. Start picks AdColony and Unity Ads ids for
 * the configured market. ShowAds gates interstitials behind a countdown and per-location flags,
 * and ShowAdsReward starts a rewarded video from whichever network is ready. Two rotation indexes,
 * curAdsId for interstitials and curAdsV4VCId for rewarded video, decide which network is tried
 * first, with the others as fallbacks. Chartboost events and the AdColony and Unity Ads result
 * callbacks feed the shared timer, the failure counter and RewardUser.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using ChartboostSDK;

public class AdsManager : MonoBehaviour {
	const string ADS_ENABLED_PREF = "ads_enabled";
	public static AdsManager Instance {get; private set;}
	/// <summary>
	/// Persisted switch read by ShowAds and ShowThreeAdsType, true when never stored. The pref key
	/// is the hash code of ADS_ENABLED_PREF as a string. ShowAdsReward does not check it.
	/// </summary>
	public static bool AdsEnabled { 
		get { 
			return ExtendedPrefs.GetBool (ADS_ENABLED_PREF.GetHashCode ().ToString (), true); 
		}
		set { 
			ExtendedPrefs.SetBool(ADS_ENABLED_PREF.GetHashCode().ToString(), value);
		}
	}

	public Market market;

	public event RewardDelegate OnPlayerReward;

	[Header("Links")]
	public string googlePlayUrl = "https://play.google.com/store/apps/developer?id=Calbetor%20Games";
    public string amazonUrl = string.Empty;
    public string appstoreUrl = string.Empty;

	[Space]

	public string profileGooglePlayUrl = string.Empty;
    public string profileAmazonUrl = string.Empty;
	public string profileAppStoreUrl = string.Empty;

/// <summary>
/// Store page for the current market. Any market without a case here yields an empty string, which
/// OpenMarketPage still passes to Application.OpenURL.
/// </summary>
public string MarketUrl {
		get {
			switch (market) {
                case Market.Amazon:
                    return amazonUrl;
                case Market.AppStore:
                    return appstoreUrl;
                case Market.GooglePlay:
                    return googlePlayUrl;
				default:
					return string.Empty;
			}
		}
	}

	public string DeveloperProfileUrl {
		get {
			switch (market) {
				case Market.Amazon:
					return profileAmazonUrl;
				case Market.AppStore:
					return profileAppStoreUrl;
                case Market.GooglePlay:
                    return profileGooglePlayUrl;
				default:
					return string.Empty;
			}
		}
	}

	[Space]
	public string bundle;
	public string bundleVersion;
	[Space]
	public string adcolonyAppId_GP;
	public string adcolonyZone_GP;
	public string adcolonyZoneV4VC_GP;
	public string adcolonyAppId_Amazon;
	public string adcolonyZone_Amazon;
	public string adcolonyZoneV4VC_Amazon;
	public string adcolonyAppId_AppStore;
	public string adcolonyZone_AppStore;
	public string adcolonyZoneV4VC_AppStore;

	[Space (5)]
	public string unityadsGameId_GP;
	public string unityadsZoneV4VC_GP;

	public string unityadsGameId_AppStore;
	public string unityadsZoneV4VC_AppStore;

	[Space (5)]
	public bool adsInMainMenu;		
	public bool adsInGarage;
	public bool adsInLoading;
	public bool adsAtPause;
	public bool adsAtMissionEnd;
	public bool adsInGame;
	
	/// <summary>
	/// Seconds after a shown ad before ShowAds acts again; ResetAdsTimer and didDisplayInterstitial
	/// reload the countdown with it.
	/// </summary>
	public float delayBetweenAds;


	public bool autoLoadNextScene;
	public string levelName;

	/// <summary>
	/// Network tried first by ShowThreeAdsType. ResetAdsTimer advances it, and so does every third
	/// main-menu load failure, wrapping from Chartboost back to AdColony.
	/// </summary>
	Ads curAdsId;
	/// <summary>
	/// Network tried first by ShowAdsReward, advanced after every call whatever the outcome.
	/// </summary>
	Ads curAdsV4VCId;
	string adcolonyAppId;
	string adcolonyZone;
	string adcolonyZoneV4VC;
	string unityadsGameId;
	string unityadsZoneV4VC;

	bool itsTimeToShowAds;
	float timeToShowAdsDelay;
	/// <summary>
	/// Counts consecutive Chartboost interstitial load failures at MainMenu. It is cleared when it
	/// reaches 3 and in ResetAdsTimer.
	/// </summary>
	int fail;

	/// <summary>
	/// The first instance keeps itself across scene loads. Any later copy destroys its whole
	/// GameObject at once, so Instance keeps pointing at the first.
	/// </summary>
	void Awake() {
		if (Instance) {
			DestroyImmediate(gameObject);
		} else {
			DontDestroyOnLoad(gameObject);
			Instance = this;
		}	
	}

	/// <summary>
	/// Handlers are added here and removed in OnDisable, so re-enabling the object never leaves two
	/// copies on the static Chartboost events.
	/// </summary>
	void OnEnable() {
		Chartboost.didCloseInterstitial += didCloseInterstitial;
		Chartboost.didDisplayInterstitial += didDisplayInterstitial;
		Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
		Chartboost.didClickInterstitial += didClickInterstitial;

		Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
	}

	void OnDisable() {
		Chartboost.didCloseInterstitial -= didCloseInterstitial;
		Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
		Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
		Chartboost.didClickInterstitial -= didClickInterstitial;

		Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
	}

	void Start () {
		AdColony.OnV4VCResult = OnV4VCResult;
		// Copy the market's ids into the working fields. Amazon sets no Unity Ads ids, matching
		// MarketUsingUnityAds returning false for Amazon.
		switch (market) {
            case Market.GooglePlay:
				adcolonyAppId = adcolonyAppId_GP;
				adcolonyZone = adcolonyZone_GP;
				adcolonyZoneV4VC = adcolonyZoneV4VC_GP;
				unityadsGameId = unityadsGameId_GP;
				unityadsZoneV4VC = unityadsZoneV4VC_GP;
				break;
			case Market.Amazon:
				adcolonyAppId = adcolonyAppId_Amazon;
				adcolonyZone = adcolonyZone_Amazon;
				adcolonyZoneV4VC = adcolonyZoneV4VC_Amazon;
				break;
			case Market.AppStore:
                adcolonyAppId = adcolonyAppId_AppStore;
				adcolonyZone = adcolonyZone_AppStore;
				adcolonyZoneV4VC = adcolonyZoneV4VC_AppStore;
				unityadsGameId = unityadsGameId_AppStore;
				unityadsZoneV4VC = unityadsZoneV4VC_AppStore;
				break;
		}

		if (MarketUsingUnityAds() && unityadsGameId != null && !unityadsGameId.Equals(string.Empty)) {
			Advertisement.Initialize(unityadsGameId);
		}

		if (adcolonyAppId != null && !adcolonyAppId.Equals(string.Empty)) {
			AdColony.Configure(bundleVersion, adcolonyAppId, adcolonyZone, adcolonyZoneV4VC);
		}		

		// The first ads become possible 12 seconds after start, independent of delayBetweenAds.
		timeToShowAdsDelay = 12f;

		if (autoLoadNextScene) {
			Application.LoadLevel(levelName);
		}

		// Pre-caches the more-apps page that ShowMoreGames shows on markets other than GooglePlay.
		Chartboost.cacheMoreApps (CBLocation.Default);
	}

	void Update () {		
		if (!itsTimeToShowAds) {
			timeToShowAdsDelay -= Time.deltaTime;
			if (timeToShowAdsDelay < 0) {			
				itsTimeToShowAds = true;
			}
		}
	}


	/// <summary>
	/// Nothing happens while ads are disabled or the countdown runs. MainMenu and Garage go through
	/// network rotation in ShowThreeAdsType. Other locations show a Chartboost interstitial at
	/// CBLocation.Default, whose display restarts the countdown in didDisplayInterstitial without
	/// rotating networks.
	/// </summary>
	public void ShowAds(Location loc) {
		if (!AdsEnabled) {
			return;
		}
		if (itsTimeToShowAds) {				
				switch (loc) {
					case Location.MainMenu:
						if (adsInMainMenu) {
							ShowThreeAdsType();
						}
						break;
					case Location.Garage:
						if (adsInGarage) {
							ShowThreeAdsType();
						}
						break;
					case Location.Loading:
						if (adsInLoading) {
						Chartboost.showInterstitial(CBLocation.Default);						
						}
						break;
					case Location.Pause:
						if (adsAtPause) {
						Chartboost.showInterstitial(CBLocation.Default);				
						}
						break;
					case Location.MissionEnd:
						if (adsAtMissionEnd) {
						Chartboost.showInterstitial(CBLocation.Default);				
						}
						break;
					case Location.InGame:
						if (adsInGame) {
						Chartboost.showInterstitial(CBLocation.Default);
						}
						break;
				}			
		}
	}

	/// <summary>
	/// Tries the network in curAdsId first, then the other video network, then a Chartboost
	/// interstitial. An AdColony or Unity Ads show calls ResetAdsTimer at once. The Chartboost path
	/// uses CBLocation.MainMenu, so didDisplayInterstitial resets on display and
	/// didFailToLoadInterstitial counts its load failures.
	/// </summary>
	void ShowThreeAdsType() {
		if (!AdsEnabled) {
			return;
		}
		switch (curAdsId) {
			case Ads.AdColony:
				if (AdColony.IsVideoAvailable(adcolonyZone)) {
					AdColony.ShowVideoAd(adcolonyZone);
					ResetAdsTimer();
				} else if (MarketUsingUnityAds() && Advertisement.IsReady()) {
					Advertisement.Show();
					ResetAdsTimer();
				} else {
					Chartboost.showInterstitial(CBLocation.MainMenu);					
				}
				break;
			case Ads.UnityAds:
			if (MarketUsingUnityAds() && Advertisement.IsReady()) {
					Advertisement.Show();
					ResetAdsTimer();
				} else if (AdColony.IsVideoAvailable(adcolonyZone)) {
					AdColony.ShowVideoAd(adcolonyZone);
					ResetAdsTimer();
				} else {
					Chartboost.showInterstitial(CBLocation.MainMenu);					
				}
				break;
			case Ads.Chartboost:
				Chartboost.showInterstitial(CBLocation.MainMenu);
				break;
		}				
	}

	public void ShowMoreGames() {
		if (market == Market.GooglePlay) {
			Application.OpenURL (profileGooglePlayUrl);
		} else {
			Chartboost.showMoreApps (CBLocation.Default);
		}
	}

	public void OpenMarketPage () {		
		Application.OpenURL (MarketUrl);
	}


	/// <summary>
	/// Returns true when a rewarded video was started and false when no network had one ready; the
	/// reward arrives later through OnV4VCResult, HandleShowResult or didCompleteRewardedVideo.
	/// When another network is chosen, a missing Chartboost rewarded video is cached as a later
	/// fallback. Example: curAdsV4VCId at UnityAds, Unity Ads not ready, AdColony ready: AdColony's
	/// offer is shown, true is returned and the index moves to the next network.
	/// </summary>
	public bool ShowAdsReward() {
		bool adsLoaded = false;
		switch (curAdsV4VCId) {
			case Ads.AdColony:
				if (AdColony.IsV4VCAvailable(adcolonyZoneV4VC)) {
					adsLoaded = true;
					AdColony.OfferV4VC(true, adcolonyZoneV4VC);
					if (!Chartboost.hasRewardedVideo(CBLocation.Default)) {
						Chartboost.cacheRewardedVideo(CBLocation.Default);
					}
				} else if (MarketUsingUnityAds() && Advertisement.IsReady(unityadsZoneV4VC)) {
					adsLoaded = true;
					ShowOptions options = new ShowOptions();
					options.resultCallback = HandleShowResult;
					Advertisement.Show(unityadsZoneV4VC, options);
					if (!Chartboost.hasRewardedVideo(CBLocation.Default)) {
						Chartboost.cacheRewardedVideo(CBLocation.Default);
					}
				} else if (Chartboost.hasRewardedVideo(CBLocation.Default)) {
					adsLoaded = true;
					Chartboost.showRewardedVideo(CBLocation.Default);
				} else {					
					if (!Chartboost.hasRewardedVideo(CBLocation.Default)) {
						Chartboost.cacheRewardedVideo(CBLocation.Default);
					}
					adsLoaded = false;
				}
				break;
			case Ads.UnityAds:
			if (MarketUsingUnityAds() && Advertisement.IsReady(unityadsZoneV4VC)) {
					adsLoaded = true;
					ShowOptions options = new ShowOptions();
					options.resultCallback = HandleShowResult;
					Advertisement.Show(unityadsZoneV4VC, options);					
					if (!Chartboost.hasRewardedVideo(CBLocation.Default)) {
						Chartboost.cacheRewardedVideo(CBLocation.Default);
					}
				} else if (AdColony.IsV4VCAvailable(adcolonyZoneV4VC)) {
					adsLoaded = true;
					AdColony.OfferV4VC(true, adcolonyZoneV4VC);
					if (!Chartboost.hasRewardedVideo(CBLocation.Default)) {
						Chartboost.cacheRewardedVideo(CBLocation.Default);
					}
				} else if (Chartboost.hasRewardedVideo(CBLocation.Default)) {
					adsLoaded = true;
					Chartboost.showRewardedVideo(CBLocation.Default);
				} else {
					if (!Chartboost.hasRewardedVideo(CBLocation.Default)) {
						Chartboost.cacheRewardedVideo(CBLocation.Default);
					}
					adsLoaded = false;
				}
				break;
			case Ads.Chartboost:
				if (Chartboost.hasRewardedVideo(CBLocation.Default)) {
					adsLoaded = true;
					Chartboost.showRewardedVideo(CBLocation.Default);
				} else if (MarketUsingUnityAds() && Advertisement.IsReady(unityadsZoneV4VC)) {
					adsLoaded = true;
					ShowOptions options = new ShowOptions();
					options.resultCallback = HandleShowResult;
					Advertisement.Show(unityadsZoneV4VC, options);
					if (!Chartboost.hasRewardedVideo(CBLocation.Default)) {
						Chartboost.cacheRewardedVideo(CBLocation.Default);
					}
				} else if (AdColony.IsV4VCAvailable(adcolonyZoneV4VC)) {
					adsLoaded = true;
					AdColony.OfferV4VC(true, adcolonyZoneV4VC);
					if (!Chartboost.hasRewardedVideo(CBLocation.Default)) {
						Chartboost.cacheRewardedVideo(CBLocation.Default);
					}
				} else {
					if (!Chartboost.hasRewardedVideo(CBLocation.Default)) {
						Chartboost.cacheRewardedVideo(CBLocation.Default);
					}
					adsLoaded = false;
				}
				break;
		}
		curAdsV4VCId = curAdsV4VCId+1;
		// Wraps past the last network back to the first.
		if (curAdsV4VCId > Ads.Chartboost) {
			curAdsV4VCId = Ads.AdColony;
		}
		return adsLoaded;
	}


	/// <summary>
	/// Raises OnPlayerReward for listeners, then also grants fuel through Gasoline when the object
	/// tagged Constants.MAIN_TAG has a GameController3.
	/// </summary>
	void RewardUser() {
		if (OnPlayerReward != null) {
			OnPlayerReward();
		}
		if (GameObject.FindGameObjectWithTag(Constants.MAIN_TAG).GetComponent<GameController3>()) {
			FindObjectOfType<Gasoline>().FuelReward();
		}
	}

	/// <summary>
	/// Only a successful AdColony rewarded view pays out; the reported name and amount are ignored.
	/// </summary>
	void OnV4VCResult(bool success, string name, int amount) {
	    if (success) {
			RewardUser();	
	    }
	}


	/// <summary>
	/// Closing or clicking an interstitial lets a waiting LevelLoader continue.
	/// </summary>
	void didCloseInterstitial(CBLocation location) {
		WaitAds(false);
    }

	/// <summary>
	/// Holds the LevelLoader while the ad is on screen. MainMenu displays, which only
	/// ShowThreeAdsType requests, also rotate curAdsId and clear the failure count through
	/// ResetAdsTimer. Other locations only restart the countdown.
	/// </summary>
	void didDisplayInterstitial(CBLocation location) {
		WaitAds(true);
		if (location == CBLocation.MainMenu) {
			ResetAdsTimer();
		} else {
			itsTimeToShowAds = false;
			timeToShowAdsDelay = delayBetweenAds;			
		}
    }

    void didClickInterstitial(CBLocation location) {
		WaitAds(false);
    }

	void didCompleteRewardedVideo(CBLocation location, int reward) {
		RewardUser();
	}

	/// <summary>
	/// Only MainMenu failures count. Example: from 0, the third failure in a row sets fail back to
	/// 0 and moves curAdsId to the next network. A successful show in between clears the count
	/// through ResetAdsTimer.
	/// </summary>
	void didFailToLoadInterstitial(CBLocation location, CBImpressionError error) {
		if (location == CBLocation.MainMenu) {
			fail++;
			if (fail == 3) {
				fail = 0;
				curAdsId = curAdsId+1;
				if (curAdsId > Ads.Chartboost) {
					curAdsId = Ads.AdColony;
				}							
			}
		}
    }

    /// <summary>
    /// Passes the wait flag to a LevelLoader in the scene if one exists; with none, nothing
    /// happens.
    /// </summary>
    void WaitAds(bool wait) {
		LevelLoader loader = null;
		try {
			loader = FindObjectOfType<LevelLoader>();
		} catch {

		}
		if (loader != null) {
			loader.WaitAds(wait);
		}
	}


	/// <summary>
	/// Runs after each ad shown through rotation. It moves to the next interstitial network, blocks
	/// ShowAds for delayBetweenAds seconds (for example about 45 seconds when set to 45) and clears
	/// the failure count.
	/// </summary>
	void ResetAdsTimer() {
		curAdsId = curAdsId + 1;
		if (curAdsId > Ads.Chartboost) {
			curAdsId = Ads.AdColony;
		}

		itsTimeToShowAds = false;
		timeToShowAdsDelay = delayBetweenAds;
		fail = 0;
	}

	/// <summary>
	/// Every Advertisement readiness check in this class is guarded by this, so Unity Ads is used
	/// only on GooglePlay and AppStore.
	/// </summary>
	bool MarketUsingUnityAds() {
		if (market == Market.GooglePlay || market == Market.AppStore) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only Finished rewards the player; Skipped and Failed are only logged.
	/// </summary>
	void HandleShowResult (ShowResult result)
	{
		switch (result) {
			case ShowResult.Finished:
				Debug.Log ("The ad was successfully shown.");
				RewardUser();
				break;
			case ShowResult.Skipped:
				Debug.Log ("The ad was skipped before reaching the end.");
				break;
			case ShowResult.Failed:
				Debug.LogError ("The ad failed to be shown.");
				break;
		}
	}

}
