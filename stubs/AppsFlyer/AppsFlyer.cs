// Stand-in for the AppsFlyer attribution SDK: records nothing.
using System.Collections.Generic;

public class AppsFlyer
{
	public static void trackEvent(string eventName, string eventValue)
	{
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
	}
}
