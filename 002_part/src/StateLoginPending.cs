// Temporary until the login issue brings StateLogin.cs into the build: the one member the network
// core calls, with the same effect (the login level shows the server notice on its next Update).
public class StateLogin
{
	public static bool isServerCloseTip;

	public static void serverClose ()
	{
		isServerCloseTip = true;
	}
}
