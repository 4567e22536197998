/// <summary>
/// Six game places, matching the six ads-in flags set at boot.
/// </summary>
public enum Location
{
	MainMenu,
	Garage,
	Loading,
	Pause,
	MissionEnd,
	InGame
}
