using UnityEngine;

namespace RALNEDEX
{
	public static class OGResources
	{
		public static class Cars
		{
			/// <summary>
			/// The car prefabs; PlayerInfo.CurrentCarIndex indexes this array.
			/// </summary>
			public static GameObject[] GetAll()
			{
				return Resources.LoadAll<GameObject>("Cars");
			}
		}
	}
}
