// Stand-in for Unity's UnityEngine.Analytics: the events the game reports are accepted and recorded nowhere.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string customEventName)
		{
		}

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
		}

		public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
		{
		}
	}
}
