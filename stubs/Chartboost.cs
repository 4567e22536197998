// Stand-in for the Chartboost SDK (ChartboostSDK): no network; one stub-only switch says whether an ad is there.
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");
		public static readonly CBLocation MainMenu = new CBLocation("Main Menu");

		public readonly string name;

		private CBLocation(string name)
		{
			this.name = name;
		}

		public override string ToString()
		{
			return name;
		}
	}

	public enum CBImpressionError
	{
		Internal,
		NoAdFound
	}

	public static class Chartboost
	{
		// stub-only: whether the network has an ad to give; set by the host or a test.
		public static bool hasAd = true;

		private static readonly HashSet<CBLocation> cachedRewardedVideos = new HashSet<CBLocation>();

		public static event Action<CBLocation> didCloseInterstitial;
		public static event Action<CBLocation> didDisplayInterstitial;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<CBLocation> didClickInterstitial;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;

		// stub-only: for the host's reset; clears cached videos and turns the ad switch back on.
		public static void ResetStub()
		{
			cachedRewardedVideos.Clear();
			hasAd = true;
		}

		public static void showInterstitial(CBLocation location)
		{
			if (hasAd)
			{
				if (didDisplayInterstitial != null) didDisplayInterstitial(location);
				if (didCloseInterstitial != null) didCloseInterstitial(location);
			}
			else
			{
				if (didFailToLoadInterstitial != null) didFailToLoadInterstitial(location, CBImpressionError.NoAdFound);
			}
		}

		public static void cacheMoreApps(CBLocation location)
		{
		}

		public static void showMoreApps(CBLocation location)
		{
		}

		public static bool hasRewardedVideo(CBLocation location)
		{
			return hasAd && cachedRewardedVideos.Contains(location);
		}

		public static void cacheRewardedVideo(CBLocation location)
		{
			if (hasAd)
				cachedRewardedVideos.Add(location);
		}

		public static void showRewardedVideo(CBLocation location)
		{
			if (!hasRewardedVideo(location))
				return;
			cachedRewardedVideos.Remove(location);
			if (didCompleteRewardedVideo != null) didCompleteRewardedVideo(location, 1);
		}
	}
}
