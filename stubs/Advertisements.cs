// Stand-in for Unity Ads (UnityEngine.Advertisements): no network; ready after Initialize while the stub-only switch is on.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		// stub-only: whether the network has an ad to give; set by the host or a test.
		public static bool hasAd = true;

		private static bool initialized;

		// stub-only: for the host's reset; forgets Initialize and turns the ad switch back on.
		public static void ResetStub()
		{
			initialized = false;
			hasAd = true;
		}

		public static void Initialize(string gameId)
		{
			initialized = true;
		}

		public static bool IsReady()
		{
			return initialized && hasAd;
		}

		public static bool IsReady(string zoneId)
		{
			return initialized && hasAd;
		}

		public static void Show()
		{
		}

		public static void Show(string zoneId, ShowOptions options)
		{
			if (IsReady(zoneId) && options != null && options.resultCallback != null)
				options.resultCallback(ShowResult.Finished);
		}
	}
}
