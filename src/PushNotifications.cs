/*
 * Registers the device for push notifications and reports its registration id to the game server.
 * Startup attaches the registration and receive handlers to the UTNotifications manager and then
 * initializes it. Received batches pass a one-second throttle kept in lastReceived, and then each
 * notification's user data is logged. A registration id is posted only when it differs from the
 * one stored after the last successful post, and only when a session value is stored. A skipped or
 * failed post is therefore tried again the next time the manager reports an id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PushNotifications : MonoBehaviour
{
	/// <summary>
	/// Holds the time of initialization or of the last processed batch; skipped batches do not move
	/// it.
	/// </summary>
	private DateTime lastReceived;
	private List<UTNotifications.ReceivedNotification> m_receivedNotifications = new List<UTNotifications.ReceivedNotification>();

	protected void Initialize()
	{
		Util.DebugLog("~~~~~~~PushNotifications.Initialize()~~~~~~~~~~");
		bool flag = UTNotifications.Manager.Instance.Initialize(true, 0, false);
		Util.DebugLog("~~~~~~~PushNotifications.Initialize() - notificationsManager.Initialize result: " + flag);
		// Because the throttle clock starts here, a batch delivered within one second of
		// initialization is skipped.
		lastReceived = DateTime.UtcNow;
	}

	public void Startup()
	{
		Util.DebugLog("~~~~~~~PushNotifications.Startup()~~~~~~~~~~");
		UTNotifications.Manager.Instance.OnSendRegistrationId += SendRegistrationId;
		UTNotifications.Manager.Instance.OnNotificationsReceived += OnNotificationsReceived;
		Initialize();
	}

	protected void HideNotification(int id)
	{
		UTNotifications.Manager.Instance.HideNotification(id);
	}

	protected void OnNotificationsReceived(IList<UTNotifications.ReceivedNotification> receivedNotifications)
	{
		Util.DebugLog("~~~~~~~OnNotificationsReceived.DateTime.UtcNow: " + DateTime.UtcNow.ToLongTimeString() + "~~~~~~~~~~");
		Util.DebugLog("~~~~~~~OnNotificationsReceived.lastReceived: " + lastReceived.ToLongTimeString() + "~~~~~~~~~~");
		Util.DebugLog("~~~~~~~OnNotificationsReceived.seconds between: " + (DateTime.UtcNow - lastReceived).TotalSeconds + "~~~~~~~~~~");
		// Example: a batch processed at 0 s, a batch at 0.5 s is skipped, and a batch at 1.2 s is
		// processed, because the gap is still measured from 0 s.
		if ((DateTime.UtcNow - lastReceived).TotalSeconds > 1.0)
		{
			Util.DebugLog("~~~~~~~PushNotifications.OnNotificationsReceived()~~~~~~~~~~");
			lastReceived = DateTime.UtcNow;
			foreach (UTNotifications.ReceivedNotification receivedNotification in receivedNotifications)
			{
				HandleReceivedNotification(receivedNotification);
			}
		}
		else
		{
			Util.DebugLog("~~~~~~~PushNotifications.OnNotificationsReceived() NOT PROCESSING AS WITHIN 1 SECOND~~~~~~~~~~");
		}
	}

	private void HandleReceivedNotification(UTNotifications.ReceivedNotification notification)
	{
		foreach (KeyValuePair<string, string> userDatum in notification.userData)
		{
			Util.DebugLog("~~~~~~~PushNotifications.HandleReceivedNotification.userData key:" + userDatum.Key + ", value: " + userDatum.Value + "~~~~~~~~~~");
		}
	}

	protected void SendRegistrationId(string providerName, string registrationId)
	{
		// An unset key reads as empty, so the first non-empty id reported differs and is sent.
		if (!PlayerPrefs.GetString("ASDFLKJASFPDPD2321-psh3", string.Empty).Equals(registrationId))
		{
			StartCoroutine(SendRegistrationIdToServer(providerName, registrationId));
		}
	}

	protected IEnumerator SendRegistrationIdToServer(string providerName, string registrationId)
	{
		// Yields once before the rest of the work runs.
		yield return new WaitForSeconds(0f);
		// Without the session value nothing is posted or stored. Its value is sent below as the
		// sessionid field.
		if (PlayerPrefs.HasKey("ASDFLKJASFD2321-O1000zk"))
		{
			WWWForm form = new WWWForm();
			form.AddField("postaction", "pushdata");
			form.AddField("pushdeviceid", SystemInfo.deviceUniqueIdentifier);
			form.AddField("platform", 1.ToString());
			form.AddField("pushprovidername", providerName);
			form.AddField("pushregistrationid", registrationId);
			form.AddField("sessionid", PlayerPrefs.GetString("ASDFLKJASFD2321-O1000zk"));
			string uri = "https://game3.sports-game.example/sma-ajax.php";
			// One specific application identifier switches the post to the test endpoint.
			if (Application.identifier == "com.example.testapp")
			{
				uri = "http://test.sports-game.example/sma-ajax.php";
			}
			WWW www = new WWW(uri, form);
			yield return www;
			// On error nothing is stored, so the next reported id, even the same one, is posted
			// again.
			if (www.error != null)
			{
				Util.DebugLog("~~~~~~~PushNotifications.SendRegistrationIdToServer() , webresponse error = " + www.error + " " + www.text + "~~~~~~~~~~");
				yield break;
			}
			PlayerPrefs.SetInt("ASDFLKJASFPDPD2321-psh4", 1);
			PlayerPrefs.SetString("ASDFLKJASFPDPD2321-psh1", SystemInfo.deviceUniqueIdentifier);
			PlayerPrefs.SetString("ASDFLKJASFPDPD2321-psh2", providerName);
			// SendRegistrationId compares incoming ids against this stored value.
			PlayerPrefs.SetString("ASDFLKJASFPDPD2321-psh3", registrationId);
			Util.DebugLog("~~~~~~~PushNotifications.SendRegistrationIdToServer() , webresponse text = " + www.text + "~~~~~~~~~~");
		}
	}
}
