using System;
using UnityEngine;

/// <summary>
/// The game's log: every line goes to Unity's console.
/// </summary>
public class LogManager : Singleton<LogManager>
{
	public void DebugLog (object message)
	{
		Debug.Log (message);
	}

	public void DebugLogWarning (object message)
	{
		Debug.LogWarning (message);
	}

	public void DebugLogError (object message)
	{
		Debug.LogError (message);
	}

	public void DebugLogException (Exception e)
	{
		Debug.LogException (e);
	}
}
