/*
 * Checks the ad manager through the game's scenes: it stays one instance across scene loads, paces
 * interstitials, rotates and switches menu ad networks, falls back for rewarded video, opens
 * market pages and holds the loading scene while an ad is up. Time moves only through Host.Run and
 * Host.Step. The static Chartboost display event is hooked in the constructor and unhooked in
 * Dispose, so the shown list holds only the interstitials of the one test that owns it, as xUnit
 * builds a fresh instance for every test.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using ChartboostSDK;
using RALNEDEX;
using Stubs;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class AdsTests : GameTest, IDisposable
{
	readonly List<CBLocation> shown = new List<CBLocation>();

	public AdsTests()
	{
		Chartboost.didDisplayInterstitial += shown.Add;
	}

	public void Dispose()
	{
		Chartboost.didDisplayInterstitial -= shown.Add;
	}

	static AdsManager Manager { get { return AdsManager.Instance; } }

	/// <summary>
	/// Reads a private field of the live manager by reflection; a renamed field makes GetField
	/// return null and GetValue throw NullReferenceException.
	/// </summary>
	static object Field(string name)
	{
		return typeof(AdsManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Manager);
	}

	[Fact]
	public void BootKeepsOneAdsManagerAcrossScenes()
	{
		Boot();
		AdsManager first = Manager;
		Assert.Equal("GARAGE", Host.SceneName);
		Open(OGScene.LEVEL_1);
		Assert.True(first);
		Boot();
		// The second copy destroys itself before its Start could load the garage.
		Assert.Equal("BOOT", Host.SceneName);
		Assert.Same(first, Manager);
		Assert.True(first);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void InterstitialsWaitFirstDelayAndCooldownByLocation()
	{
		Boot();
		// No interstitial 11.8 s after boot, and one once 0.2 s more reach 12 s.
		Host.Run(11.8f);
		Manager.ShowAds(Location.Pause);
		Assert.Empty(shown);
		Host.Run(0.2f);
		Manager.ShowAds(Location.Pause);
		Assert.Equal(new[] { CBLocation.Default }, shown);
		// InGame is still refused 59.8 s after the first ad; 0.4 s later, past 60 s, Loading is
		// blocked by adsInLoading and MissionEnd by AdsEnabled, so only the last call adds a
		// second ad.
		Host.Run(59.8f);
		Manager.ShowAds(Location.InGame);
		Assert.Single(shown);
		Host.Run(0.4f);
		Manager.adsInLoading = false;
		Manager.ShowAds(Location.Loading);
		AdsManager.AdsEnabled = false;
		Manager.ShowAds(Location.MissionEnd);
		Assert.Single(shown);
		AdsManager.AdsEnabled = true;
		Manager.ShowAds(Location.MissionEnd);
		Assert.Equal(2, shown.Count);

		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void MenuAdsRotateNetworksAndSwitchAfterThreeFailures()
	{
		Boot();
		Host.Run(12);
		// By the asserted values curAdsId goes UnityAds, Chartboost, AdColony over three menu
		// calls 61 s apart, and only the third adds an entry to shown, at CBLocation.MainMenu.
		Manager.ShowAds(Location.MainMenu);
		Assert.Equal(Ads.UnityAds, Field("curAdsId"));
		Host.Run(61, 1);
		Manager.ShowAds(Location.Garage);
		Assert.Equal(Ads.Chartboost, Field("curAdsId"));
		Assert.Empty(shown);
		Host.Run(61, 1);
		Manager.ShowAds(Location.MainMenu);
		Assert.Equal(new[] { CBLocation.MainMenu }, shown);
		Assert.Equal(Ads.AdColony, Field("curAdsId"));
		Host.Run(61, 1);
		Chartboost.hasAd = AdColony.hasAd = Advertisement.hasAd = false;
		Manager.ShowAds(Location.Pause);
		Manager.ShowAds(Location.MainMenu);
		Manager.ShowAds(Location.MainMenu);
		// With every network out of ads, the Pause call and two menu calls leave fail at 2 with
		// AdColony kept; the next failed menu call moves to UnityAds and clears fail.
		Assert.Equal(2, Field("fail"));
		Assert.Equal(Ads.AdColony, Field("curAdsId"));
		Manager.ShowAds(Location.MainMenu);
		Assert.Equal(Ads.UnityAds, Field("curAdsId"));
		Assert.Equal(0, Field("fail"));
		Assert.Single(shown);

		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void RewardedVideoFallsBackAndRewardsListenersAndFuel()
	{
		Boot();
		int rewards = 0;
		Manager.OnPlayerReward += () => rewards++;
		Advertisement.hasAd = false;
		Assert.True(Manager.ShowAdsReward());
		Assert.Equal(1, rewards);
		Assert.Equal(Ads.UnityAds, Field("curAdsV4VCId"));
		AdColony.hasAd = false;
		Advertisement.hasAd = true;
		Assert.True(Manager.ShowAdsReward());
		Advertisement.hasAd = false;
		// Only Chartboost is left: it serves the video the earlier calls cached, then has to cache again.
		Assert.True(Manager.ShowAdsReward());
		Assert.False(Manager.ShowAdsReward());
		Assert.True(Manager.ShowAdsReward());
		Assert.Equal(4, rewards);
		Chartboost.hasAd = false;
		Assert.False(Manager.ShowAdsReward());
		Assert.Equal(4, rewards);
		AdColony.hasAd = true;
		// A colour offered in the garage must not take the reward once the garage is gone.
		Press("OnColorButtonClick", 1);
		Press("OnPlayButtonClick");
		Host.Step();
		Host.Step();
		Assert.Equal("LEVEL_1", Host.SceneName);
		Gasoline gas = PlayerCar.GetComponent<Gasoline>();
		float fuel = gas.gasoline;
		// The reward adds 20 fuel, InRange allowing float rounding, and one more listener call, 4
		// to 5, so the garage colour offer took nothing.
		Press("OnBtnRefuel");
		Assert.InRange(gas.gasoline - fuel, 19.9f, 20f);
		Assert.Equal(5, rewards);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void RateAndMoreGamesOpenMarketUrls()
	{
		Boot();
		Press("OnRateButtonClick");
		Manager.ShowMoreGames();
		Manager.market = Market.Amazon;
		Manager.amazonUrl = "amzn://apps/android?s=example";
		Manager.OpenMarketPage();
		Manager.ShowMoreGames();
		// Four calls open three addresses: the rate button and the first more-games call give
		// Google Play pages, and after the switch to Amazon only the Amazon address follows.
		Assert.Equal(new[] { Manager.googlePlayUrl, "https://play.google.com/store/apps/developer?id=example", Manager.amazonUrl }, Host.OpenedUrls);

		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AtStartAsksOnceAndPeriodicAfterFirstDelayThenEveryPeriod()
	{
		Boot();
		Host.Run(12);
		new GameObject("AtStart").AddComponent<AdsRunAtStart>().loc = Location.InGame;
		Host.Step();
		Assert.Single(shown);
		AdsPeriodically periodic = new GameObject("Periodic").AddComponent<AdsPeriodically>();
		periodic.loc = Location.Pause;
		periodic.firstAdShowTime = 61;
		periodic.timeToShowAds = 70;
		// The periodic component starts counting when made: nothing at 60.9 s, an ad by 61.1 s
		// past firstAdShowTime 61, none at 130.9 s, and the next by 131.3 s, past 61 + 70.
		Host.Run(60.9f);
		Assert.Single(shown);
		Host.Run(0.2f);
		Assert.Equal(2, shown.Count);
		Host.Run(69.8f);
		Assert.Equal(2, shown.Count);
		Host.Run(0.4f);
		Assert.Equal(3, shown.Count);

		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void LoadingSceneWaitsWhileAnAdIsShown()
	{
		Boot();
		Press("OnPlayButtonClick");
		Assert.Equal(Constants.LOAD_SCENE, Host.SceneName);
		// Chartboost's display and close callbacks are sent by hand; the loading scene holds for a
		// full second while the ad is up, and two frames after the close reach LEVEL_1.
		Manager.SendMessage("didDisplayInterstitial", CBLocation.Default);
		Host.Run(1);
		Assert.Equal(Constants.LOAD_SCENE, Host.SceneName);
		Manager.SendMessage("didCloseInterstitial", CBLocation.Default);
		Host.Step();
		Host.Step();
		Assert.Equal("LEVEL_1", Host.SceneName);
		Assert.Empty(Host.Errors);
	}
}
