using System;

/// <summary>
/// The server's clock, taken from its time message (seconds since 1970, UTC).
/// </summary>
public class TimeUtils
{
	public DateTime serverTime;

	public void OnTimeMsg (Message msg)
	{
		int seconds = 0;
		msg.Pop (ref seconds);
		serverTime = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds (seconds).ToLocalTime ();
	}
}
