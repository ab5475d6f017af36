// Stand-in for the UTNotifications push and local notification plugin: Initialize succeeds, no
// push provider is present (no registration id is ever sent) and nothing is delivered, so
// OnNotificationsReceived is never raised. Hidden notification ids are kept in memory.
using System.Collections.Generic;

namespace UTNotifications
{
	public class ReceivedNotification
	{
		public IDictionary<string, string> userData = new Dictionary<string, string>();
	}

	public class Manager
	{
		public delegate void OnSendRegistrationIdHandler(string providerName, string registrationId);

		public delegate void OnNotificationsReceivedHandler(IList<ReceivedNotification> receivedNotifications);

		private static Manager instance;

		public static Manager Instance
		{
			get
			{
				if (instance == null) instance = new Manager();
				return instance;
			}
		}

		public event OnSendRegistrationIdHandler OnSendRegistrationId;

		public event OnNotificationsReceivedHandler OnNotificationsReceived;

		internal readonly HashSet<int> HiddenIds = new HashSet<int>();

		public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
		{
			return true;
		}

		public void HideNotification(int id)
		{
			HiddenIds.Add(id);
		}
	}
}
