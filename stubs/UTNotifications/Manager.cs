// Stand-in for the UTNotifications push and local notification plugin: Initialize succeeds and, as the push
// service answers a registration a moment later, raises OnSendRegistrationId once with an id of its own making
// (provider "FCM") on a frame about three seconds on; nothing is delivered, so OnNotificationsReceived is never
// raised. Hidden notification ids are kept in memory.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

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

		// The time the push service takes to answer a registration.
		const double RegistrationSeconds = 3;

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

		readonly string registrationId = "utn-" + Guid.NewGuid().ToString("N");

		public bool Initialize(bool willHandleReceivedNotifications, int startId = 0, bool incrementalId = false)
		{
			// The answer comes on a frame of the game's main thread, as the plugin hands it on.
			new Registration(RegistrationSeconds).completed += op => RaiseRegistrationId();
			return true;
		}

		// Each handler on its own; one of a behaviour destroyed since (an earlier scene) is passed over.
		void RaiseRegistrationId()
		{
			if (OnSendRegistrationId == null) return;
			foreach (OnSendRegistrationIdHandler handler in OnSendRegistrationId.GetInvocationList())
			{
				if (handler.Target is UnityEngine.Object owner && owner == null) continue;
				try { handler("FCM", registrationId); }
				catch (Exception e) { UnityEngine.Debug.LogException(e); }
			}
		}

		public void HideNotification(int id)
		{
			HiddenIds.Add(id);
		}

		// The registration under way: done once the service's answer time has passed.
		sealed class Registration : AsyncOperation
		{
			readonly Stopwatch clock = Stopwatch.StartNew();
			readonly double seconds;

			internal Registration(double seconds) { this.seconds = seconds; }

			public override bool isDone { get { return clock.Elapsed.TotalSeconds >= seconds; } }
		}
	}
}
