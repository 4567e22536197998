/// <summary>
/// Callback type for rewards, with no parameters and no result.
/// </summary>
public delegate void RewardDelegate();
