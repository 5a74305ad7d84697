// Stand-in for the Prime31 plug-ins the game calls: Localytics (analytics service) and
// EtceteraAndroid's web view. Each call is written to the log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
	public static class Localytics
	{
		static bool loggingEnabled = true;

		static void Log(string call)
		{
			if (loggingEnabled) Debug.Log("[Localytics] " + call);
		}

		public static void init(string appKey) => Log("init " + appKey);
		public static void setCustomerId(string customerId) => Log("setCustomerId " + customerId);
		public static void startSession() => Log("startSession");
		public static void tagScreen(string screenName) => Log("tagScreen " + screenName);

		public static void setLoggingEnabled(bool enabled)
		{
			loggingEnabled = enabled;
			Log("setLoggingEnabled " + enabled);
		}

		public static void tagEventWithAttributes(string eventName, Dictionary<string, string> attributes)
			=> Log("tagEvent " + eventName + " {" + string.Join(", ", attributes.Select(a => a.Key + "=" + a.Value)) + "}");
	}

	public static class EtceteraAndroid
	{
		public static void showCustomWebView(string url, bool disableTitle, bool disableBackButton)
			=> Debug.Log("[EtceteraAndroid] showCustomWebView " + url);
	}
}
