/// <summary>
/// What the platform's SDK reports back to the game, as events the screens listen to.
/// </summary>
public static class PlatformListener
{
	public delegate void Handler (string json);

	public static event Handler OnInitSuccessHandler;
	public static event Handler OnLoginSuccessHandler;
	public static event Handler OnLogoffSuccessHandler;
	public static event Handler OnMemberCenterBackHandler;
	public static event Handler OnErrorHandler;
	public static event Handler OnLoginErrorHandler;
}
