/// <summary>
/// Phases of a race, from before the countdown to the finish.
/// </summary>
public enum GameState
{
	NOT_STARTED,
	COUNTDOWN,
	STARTED,
	FINISHED
}
