// Stand-in for Unity's scene manager (UnityEngine.SceneManagement): loads the host's registered
// scene builders by name at the end of the frame.
namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single }

	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadScene(sceneName); }
		public static Scene GetActiveScene() { return new Scene { name = Engine.sceneName }; }
	}
}
