/// <summary>
/// Opens the share SDK for the game.
/// </summary>
public class ShareSDKManger
{
	private static ShareSDKManger instance;

	public static ShareSDKManger getInstance {
		get {
			if (instance == null) {
				instance = new ShareSDKManger ();
			}
			return instance;
		}
	}

	public void openShareSDK ()
	{
		StateLogin.instance.initShareSDK ();
	}
}
