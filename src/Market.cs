/// <summary>
/// The store the build targets. The boot scene gives AdsManager GooglePlay.
/// </summary>
public enum Market
{
	GooglePlay,
	Amazon,
	AppStore
}
