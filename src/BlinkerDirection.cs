/// <summary>
/// Picks a car's left or right turn signal.
/// </summary>
public enum BlinkerDirection
{
	LEFT,
	RIGHT
}
