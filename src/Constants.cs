using RALNEDEX;

public static class Constants
{
	public const string MAIN_TAG = "MAIN";
	public const string MENU_SCENE = nameof(OGScene.MENU);
	public const string LOAD_SCENE = "LOADING";
	/// <summary>
	/// The pref that holds the name of the scene the loading scene opens.
	/// </summary>
	public const string SCENE_TO_LOAD_PREF = "scene_to_load";
	public const float FREEZE_TIME = 0;
}
