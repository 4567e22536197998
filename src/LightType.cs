/// <summary>
/// Map lighting. Free ride uses NIGHT and the race uses DAY.
/// </summary>
public enum LightType
{
	DAY,
	NIGHT
}
