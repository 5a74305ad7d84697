using System.Collections.Generic;
using UnityEngine;

using Prime31;

public class AnalyticsManager 
{
	private const string LocalyticsDevKey = "YOUR_LOCALYTICS_DEV_KEY";
	private const string LocalyticsReleaseKey = "YOUR_LOCALYTICS_RELEASE_KEY";

	/// <summary>
	/// Runs before the first scene loads, so the session already exists when any scene tags an
	/// event.
	/// </summary>
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
	static void Load()
	{
		// Only the release key is used, and logging is switched on below anyway.
		Localytics.init(LocalyticsReleaseKey);

		// Use device ID as customer ID to keep track of the same person (as long as don't reset device)
		Localytics.setCustomerId( SystemInfo.deviceUniqueIdentifier);

		// Logging is enabled by default in release, so it's really only needed in Development builds
		Localytics.setLoggingEnabled(true);

		// Start a session every time our app launches
		Localytics.startSession();
	}

	public static void TagEvent(string eventName)
	{
		Dictionary<string,string> localyticsParms = new Dictionary<string, string>();

		// Check if the dog is connected or not
		bool isConnected = ToyManager.instance.dogStatus == ToyManager.DogStatus.Connected;
		localyticsParms.Add("Toy Connected", isConnected.ToString());

		Localytics.tagEventWithAttributes(eventName, localyticsParms);
	}

	/// <summary>
	/// This overload adds "Toy Connected" to the caller's dictionary, so a dictionary that already
	/// has that key makes Add throw.
	/// </summary>
	public static void TagEvent(string eventName, Dictionary<string,string> localyticsParms)
	{
		// Check if the dog is connected or not
		bool isConnected = ToyManager.instance.dogStatus == ToyManager.DogStatus.Connected;
		localyticsParms.Add("Toy Connected", isConnected.ToString());

		Localytics.tagEventWithAttributes(eventName, localyticsParms);
	}

	public static void TagScreen(string screen)
	{
		Localytics.tagScreen(screen);
	}

	/// <summary>
	/// Returns the label of the first threshold above value; anything above all thresholds gets the
	/// last label. For example, 7 with {5,10} and {"low","mid","high"} gives "mid".
	/// </summary>
	public static string GetBucketString(float value, float[] values, string[] bucketValues)
	{
		for (int i = 0; i < values.Length; i++) {
			if (value < values [i]) {
				return bucketValues [i];
			}
		}
		return bucketValues[bucketValues.Length - 1];
	}
}
