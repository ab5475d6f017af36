/*
 * Drives the game's AjaxRequest against a GameServer.Server started for each test, whose address
 * is put in GAME_SERVER before a fresh GameManager is built. Post sends a form and steps frames
 * until the reply callback sets the text or the test's own stop condition holds. Dispose stops the
 * server, restores the earlier GAME_SERVER value and resets frames, so one test's state does not
 * reach the next.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

// The game's own AjaxRequest against the server stand-in, reached through the GAME_SERVER setting.
public class ServerAjaxTests : IDisposable
{
	/// <summary>
	/// The PlayerPrefs key where the session from a sign-in is kept; the tests read it, seed it and
	/// expect its removal.
	/// </summary>
	const string SESSION = "ASDFLKJASFD2321-O1000zk";
	readonly string savedSetting = Environment.GetEnvironmentVariable("GAME_SERVER");
	readonly GameServer.Server server = new GameServer.Server();
	readonly GameManager gm;

	public ServerAjaxTests()
	{
		Environment.SetEnvironmentVariable("GAME_SERVER", server.Start());
		gm = TestWorld.NewGameManager();
	}

	public void Dispose()
	{
		server.Dispose();
		Environment.SetEnvironmentVariable("GAME_SERVER", savedSetting);
		Frames.Reset();
	}

	// Frames until the condition holds, for up to 10 s of real time.
	static void StepUntil(Func<bool> condition)
	{
		Stopwatch clock = Stopwatch.StartNew();
		// Ends when the condition holds or after 10 000 ms; each pass steps one frame and sleeps 5
		// ms so the request has real time to complete.
		while (!condition() && clock.ElapsedMilliseconds < 10000) {
			Frames.Step();
			Thread.Sleep(5);
		}
	}

	// Posts through the AjaxRequest on the GameManager's object; the reply text, or null if no callback came.
	string Post(Dictionary<string, string> form, Func<bool> stopWaiting = null)
	{
		string text = null;
		gm.GetComponent<AjaxRequest>().Post(form, www => text = www.downloadHandler.text);
		// Without stopWaiting, a request that never calls back costs the full 10 s. Tests whose
		// outcome is a side effect pass a condition that ends the wait early.
		StepUntil(() => text != null || (stopWaiting != null && stopWaiting()));
		return text;
	}

	static Dictionary<string, string> BuyPack(int packLevel)
	{
		return new Dictionary<string, string> { {"postaction", "buypack"}, {"pl", packLevel.ToString()}, {"ps", "0"}, {"ca", "0"} };
	}

	[Fact]
	public void GuestSignsInThenBuyingDeductsCreditsAndTooFewCreditsAnswersFailure()
	{
		string signIn = Post(new Dictionary<string, string> { {"postaction", "getguest"}, {"platformid", "Guest A"}, {"lang", "English"} });
		InitialDataDownload initial = JsonUtility.FromJson<InitialDataDownload>(signIn);
		Assert.Equal((string)SimpleJSON.JSON.Parse(signIn)["SessionID"], PlayerPrefs.GetString(SESSION));
		int credits = initial.gameData.clubData.credits;
		int price = initial.configData.configPackData[5].buyPackAmount[0];
		int tooDear = initial.configData.configPackData[7].buyPackAmount[0];
		// These ranges make both purchases predictable. Pack 5 is affordable, and pack 7 costs
		// more than is left after buying it: for example, 1000 credits less 400 leaves 600, so
		// pack 7 must cost at least 601.
		Assert.InRange(price, 1, credits);
		Assert.InRange(tooDear, credits - price + 1, int.MaxValue);

		// The stored session goes with the post, so the server knows the club.
		GameData bought = JsonUtility.FromJson<GameData>(Post(BuyPack(5)));
		Assert.Equal(1, bought.success);
		Assert.Equal(credits - price, bought.clubData.credits);

		GameData refused = JsonUtility.FromJson<GameData>(Post(BuyPack(7)));
		Assert.Equal(0, refused.success);
		Assert.Equal(credits - price, refused.clubData.credits);
	}

	[Fact]
	public void UnknownSessionDropsTheStoredSessionAndSignsInAgain()
	{
		PlayerPrefs.SetString(SESSION, "no-such-session");

		// No callback comes on this path, so the wait ends when the stored session key is removed.
		string reply = Post(BuyPack(5), () => !PlayerPrefs.HasKey(SESSION));

		Assert.Null(reply);
		Assert.False(PlayerPrefs.HasKey(SESSION));
		Assert.Equal(1, gm.authenticationAttempts);
		// AuthenticateUser starts a guest sign-in of its own.
		SpinWait.SpinUntil(() => server.Received.Contains("getguest"), 10000);
		Assert.Equal(new[] { "buypack", "getguest" }, server.Received);
	}

	[Fact]
	public void MissingFieldIsAnHttpErrorThatShowsTheRetryToastWithoutCallback()
	{
		Transform canvas = GameObject.Find("GeneralCanvas").transform;
		int children = canvas.childCount;
		Post(new Dictionary<string, string> { {"postaction", "getguest"}, {"platformid", "Guest B"}, {"lang", "English"} });
		// Set to true so that its clearing shows the error path ran; Post stops waiting on that,
		// since no callback comes.
		gm.matchJustFinished = true;

		// buypack without its pack level.
		string reply = Post(new Dictionary<string, string> { {"postaction", "buypack"}, {"ps", "0"}, {"ca", "0"} }, () => !gm.matchJustFinished);

		Assert.Null(reply);
		Assert.False(gm.matchJustFinished);
		Assert.Equal(children + 1, canvas.childCount);
		// The toast is the child added after the count taken at the start.
		Assert.Equal(Translation.GetText("error-retry"), canvas.GetChild(children).GetComponent<Text>().text);
	}
}
