// Stand-in for the AdColony SDK: no network; zones are there after Configure while the stub-only switch is on.
using System;
using System.Collections.Generic;

public static class AdColony
{
	// stub-only: whether the network has an ad to give; set by the host or a test.
	public static bool hasAd = true;

	public static Action<bool, string, int> OnV4VCResult;

	private static readonly HashSet<string> configuredZones = new HashSet<string>();

	// stub-only: for the host's reset; clears configured zones and the callback, turns the ad switch back on.
	public static void ResetStub()
	{
		configuredZones.Clear();
		OnV4VCResult = null;
		hasAd = true;
	}

	public static void Configure(string appVersion, string appId, params string[] zoneIds)
	{
		if (zoneIds == null)
			return;
		foreach (string zone in zoneIds)
		{
			if (zone != null)
				configuredZones.Add(zone);
		}
	}

	public static bool IsVideoAvailable(string zoneId)
	{
		return hasAd && zoneId != null && configuredZones.Contains(zoneId);
	}

	public static bool IsV4VCAvailable(string zoneId)
	{
		return hasAd && zoneId != null && configuredZones.Contains(zoneId);
	}

	public static void ShowVideoAd(string zoneId)
	{
	}

	public static void OfferV4VC(bool popup, string zoneId)
	{
		if (IsV4VCAvailable(zoneId) && OnV4VCResult != null)
			OnV4VCResult(true, zoneId, 1);
	}
}
