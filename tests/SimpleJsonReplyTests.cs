/*
 * Feeds sign-in replies, served as finished web requests, to GameManager.SyncCallbackLinkedAccount
 * and checks which PlayerPrefs keys it stores. A reply with CustomerData stores all of them; a
 * reply without it stores only the socket address.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// SimpleJSON reading a sign-in reply the way GameManager.SyncCallbackLinkedAccount reads it.
public class SimpleJsonReplyTests
{
	const string SESSION = "ASDFLKJASFD2321-O1000zk", SOCKET = "ASDFLKJASFD2321-S06zkasf22", CUSTOMER = "ASDFLKJASFD2321-S01zk";

	[Fact]
	public void SignInReplyStoresSessionSocketAndCustomer()
	{
		GameManager gm = TestWorld.NewGameManager();
		JObject reply = TestWorld.GuestReply("Guest S");
		// Gives the socket key a fixed expected value.
		reply["SocketAddress"] = "ws://127.0.0.1:9/socket";

		gm.SyncCallbackLinkedAccount(TestWorld.Answered(reply.ToString()));

		Assert.Equal((string)reply["SessionID"], PlayerPrefs.GetString(SESSION));
		Assert.Equal("ws://127.0.0.1:9/socket", PlayerPrefs.GetString(SOCKET));
		JToken customer = reply["CustomerData"];
		Assert.Equal((string)customer["CustomerID"], PlayerPrefs.GetString(CUSTOMER));
		Assert.Equal("Guest S", PlayerPrefs.GetString("ASDFLKJASFD2321-S03zk"));
		Assert.Equal("English", PlayerPrefs.GetString("ASDFLKJASFD2321-S05zk"));
		Assert.Equal((string)customer["Registered"], PlayerPrefs.GetString("ASDFLKJASFD2321-S06zk"));
	}

	[Fact]
	public void ReplyWithoutCustomerDataStoresOnlyTheSocketAddress()
	{
		GameManager gm = TestWorld.NewGameManager();

		// Even with a SessionID present, success 0 and no CustomerData leave the session and
		// customer keys unset.
		gm.SyncCallbackLinkedAccount(TestWorld.Answered("{\"SocketAddress\":\"ws://a:1\",\"SessionID\":\"s1\",\"success\":0}"));

		Assert.Equal("ws://a:1", PlayerPrefs.GetString(SOCKET));
		Assert.False(PlayerPrefs.HasKey(SESSION));
		Assert.False(PlayerPrefs.HasKey(CUSTOMER));
	}
}
