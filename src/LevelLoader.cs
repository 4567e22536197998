using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the scene named in Constants.SCENE_TO_LOAD_PREF in the first frame in which no ad holds
/// it.
/// </summary>
public class LevelLoader : MonoBehaviour
{
	bool waitAds;
	bool loading;

	void Update ()
	{
		if (waitAds || loading) {
			return;
		}
		loading = true;
		SceneManager.LoadScene(PlayerPrefs.GetString(Constants.SCENE_TO_LOAD_PREF));
	}

	public void WaitAds(bool wait)
	{
		waitAds = wait;
	}
}
