/*
 * Scene names. Scenes registers each one under its ToString text.
 */
namespace RALNEDEX
{
	public enum OGScene
	{
		MENU,
		GARAGE,
		LEVEL_1,
		RACE_1
	}
}
