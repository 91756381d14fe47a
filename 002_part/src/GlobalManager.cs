using System.Collections.Generic;

/// <summary>
/// Game-wide switches: whether the waiting panel shows for requests, and the requests that never
/// show it.
/// </summary>
public class GlobalManager
{
	public bool waitingOpen = true;
	public List<int> ignoreMessage = new List<int> ();
}
