using UnityEngine;
using UnityEngine.SceneManagement;

namespace RALNEDEX
{
	public static class SceneLoader
	{
		/// <summary>
		/// Opens the loading scene, which then loads the given scene. The fade flags are kept for
		/// the callers but nothing fades.
		/// </summary>
		public static void LoadScene(OGScene scene, bool fadeIn = false, bool fadeOut = false)
		{
			PlayerPrefs.SetString(Constants.SCENE_TO_LOAD_PREF, scene.ToString());
			SceneManager.LoadScene(Constants.LOAD_SCENE);
		}
	}
}
