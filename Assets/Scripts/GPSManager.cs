using System;
using UnityEngine;

/// <summary>
/// This device's position from the location service, and the distance from it to other players.
/// </summary>
public class GPSManager
{
	private static GPSManager instance;
	/// <summary>Whether the location service has given this device's position.</summary>
	public bool isGetLBS;
	private float latitude;
	private float longitude;

	public static GPSManager getInstance {
		get {
			if (instance == null) {
				instance = new GPSManager ();
				Input.location.Start ();
			}
			return instance;
		}
	}

	/// <summary>
	/// The distance in km from this device to the given position; -1 when either is unknown (no fix,
	/// or 0, 0).
	/// </summary>
	public double GetDistanceWithMine (float lat, float lon)
	{
		if (Input.location.status == LocationServiceStatus.Running) {
			isGetLBS = true;
			latitude = Input.location.lastData.latitude;
			longitude = Input.location.lastData.longitude;
		}
		if (!isGetLBS || (lat == 0 && lon == 0)) {
			return -1;
		}
		double rad = Math.PI / 180;
		double a = Math.Pow (Math.Sin ((lat - latitude) * rad / 2), 2) + Math.Cos (latitude * rad) * Math.Cos (lat * rad) * Math.Pow (Math.Sin ((lon - longitude) * rad / 2), 2);
		return 2 * 6371 * Math.Asin (Math.Sqrt (a));
	}
}
