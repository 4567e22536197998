/*
 * Holds the paint options for a car, each with its own lock rule. OnEnable stores the first launch
 * time in a static field shared by all instances and numbers each option by its array position.
 * That number, with the current car index, keys the reward state that each option loads and saves
 * through PlayerInfo. IsAvailable reads that state, and MakeAvailable records an unlock.
 */
using UnityEngine;
using System;

public class AvailableColors : MonoBehaviour
{
    [Serializable]
    public class ColorState
    {
        public Material material = null;
        public Sprite sprite = null;

        public Color color = Color.white;

        [Space]
        public LockType lockType = LockType.None;

        [Range(0, 720)]
        public float lockHours = 0;

        [Range(1, 60)]
        public float unlockedMinutes = 1;

        public long lastRewardTime = 0;

        public int colorNumber = -1;
        public bool isRewardRecieved = false;

        /// <summary>
        /// The default of -1 applies only when no index is given; OnEnable passes the array
        /// position.
        /// </summary>
        public void Init(int number = -1)
        {
            colorNumber = number;

            int carIndex = PlayerInfo.CurrentCarIndex;

            lastRewardTime = PlayerInfo.GetLastTimedRewardTime(carIndex, colorNumber);
            isRewardRecieved = PlayerInfo.IsRewardRecieved(carIndex, colorNumber);
        }

        public bool IsAvailable()
        {
            switch (lockType)
            {
                case LockType.None:
                    return true;

                case LockType.ByTime:

                    // One hour is 3.6e10 ticks of 100 ns, so with lockHours 2 the color opens
                    // 7.2e10 ticks after the first launch.
                    return lockHours * 3.6e+10 + firstLaunchTime < DateTime.Now.Ticks;

                case LockType.ByDonate:
                    return false;

                case LockType.Timed:
                    // One minute is 6e8 ticks, so with unlockedMinutes 5 the color stays open for
                    // 3e9 ticks after the last reward and then locks again.
                    return unlockedMinutes * 6e+8 + lastRewardTime > DateTime.Now.Ticks;

                case LockType.ByAd:
                    return isRewardRecieved;
            }

            return false;
        }

        /// <summary>
        /// Only ByAd and Timed unlocks are saved; other lock types are left as they are.
        /// </summary>
        public void MakeAvailable()
        {
            switch (lockType)
            {
                case LockType.ByAd:
                    PlayerInfo.SetRewardRecieved(PlayerInfo.CurrentCarIndex, colorNumber, true);
                    isRewardRecieved = true;

                    break;

                case LockType.Timed:
                    lastRewardTime = DateTime.Now.Ticks;
                    PlayerInfo.SetLastRewardTime(PlayerInfo.CurrentCarIndex, colorNumber, lastRewardTime);

                    break;
            }
        }
    }

    public static long firstLaunchTime = 0;

    public ColorState[] colors = new ColorState[0];

    public enum LockType
    {
        None,
        ByAd,
        ByTime,
        ByDonate,
        Timed
    }

    private void OnEnable()
    {
        firstLaunchTime = PlayerInfo.FirstLaunchDate;

        int i = 0;

        foreach (ColorState c in colors)
        {
            c.Init(i++);
        }
    }
}
