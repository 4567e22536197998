using System;
using UnityEngine;

/// <summary>
/// The player's saved choices, kept in PlayerPrefs per car index (and colour index). Longs are
/// stored as strings.
/// </summary>
public static class PlayerInfo
{
	const string CURRENT_CAR_KEY = "current_car";
	const string CAR_COLOR_INDEX_KEY = "car_color_";
	const string CAR_COLOR_KEY = "car_color_value_";
	const string CAR_NUMBER_KEY = "car_number_";
	const string FIRST_LAUNCH_DATE_KEY = "first_launch_date";
	const string REWARD_RECIEVED_KEY = "reward_recieved_";
	const string LAST_REWARD_TIME_KEY = "last_reward_time_";

	public static int CurrentCarIndex
	{
		get { return PlayerPrefs.GetInt(CURRENT_CAR_KEY, 0); }
		set { PlayerPrefs.SetInt(CURRENT_CAR_KEY, value); }
	}

	/// <summary>
	/// The colour index saved for the current car, 0 if none.
	/// </summary>
	public static int CurrentCarColorIndex
	{
		get { return PlayerPrefs.GetInt(CAR_COLOR_INDEX_KEY + CurrentCarIndex, 0); }
	}

	/// <summary>
	/// The plate saved for the current car, "" if none.
	/// </summary>
	public static string CurrentCarNumber
	{
		get { return PlayerPrefs.GetString(CAR_NUMBER_KEY + CurrentCarIndex, ""); }
	}

	/// <summary>
	/// DateTime ticks of the first read; the first read stores now and later reads return it.
	/// </summary>
	public static long FirstLaunchDate
	{
		get
		{
			if (!PlayerPrefs.HasKey(FIRST_LAUNCH_DATE_KEY))
			{
				PlayerPrefs.SetString(FIRST_LAUNCH_DATE_KEY, DateTime.Now.Ticks.ToString());
			}
			return long.Parse(PlayerPrefs.GetString(FIRST_LAUNCH_DATE_KEY));
		}
	}

	public static void SetCarColorIndex(int car, int index)
	{
		PlayerPrefs.SetInt(CAR_COLOR_INDEX_KEY + car, index);
	}

	public static void SetCarColor(int car, Color color)
	{
		PlayerPrefs.SetFloat(CAR_COLOR_KEY + car + "_r", color.r);
		PlayerPrefs.SetFloat(CAR_COLOR_KEY + car + "_g", color.g);
		PlayerPrefs.SetFloat(CAR_COLOR_KEY + car + "_b", color.b);
		PlayerPrefs.SetFloat(CAR_COLOR_KEY + car + "_a", color.a);
	}

	public static void SetCarNumber(int car, string text)
	{
		PlayerPrefs.SetString(CAR_NUMBER_KEY + car, text);
	}

	public static bool IsRewardRecieved(int car, int color)
	{
		return ExtendedPrefs.GetBool(REWARD_RECIEVED_KEY + car + "_" + color, false);
	}

	public static void SetRewardRecieved(int car, int color, bool value)
	{
		ExtendedPrefs.SetBool(REWARD_RECIEVED_KEY + car + "_" + color, value);
	}

	/// <summary>
	/// Reads the ticks that SetLastRewardTime wrote for this car and colour, 0 if none.
	/// </summary>
	public static long GetLastTimedRewardTime(int car, int color)
	{
		return long.Parse(PlayerPrefs.GetString(LAST_REWARD_TIME_KEY + car + "_" + color, "0"));
	}

	public static void SetLastRewardTime(int car, int color, long ticks)
	{
		PlayerPrefs.SetString(LAST_REWARD_TIME_KEY + car + "_" + color, ticks.ToString());
	}
}
