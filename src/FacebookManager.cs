/*
 * Static helpers around the Facebook SDK: waking the SDK, logging in with read permissions,
 * reading the current access token, querying the user's email, name and currency, disconnecting,
 * posting the email to the game server and opening a canvas payment. A successful login stores the
 * user's ID in PlayerPrefs; the email post reads that key and Disconnect deletes it.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine.Networking;
using UnityEngine;

public class FacebookManager : MonoBehaviour {

	static InitDelegate initDelegate;
	static AjaxRequestWWWCallback requestCallback;
	
	// Called form within Unity to wake up FB
	public static void FacebookActivate() {
		if (FB.IsInitialized)
		{
			FB.ActivateApp();
		}
		else
		{
			FB.Init(delegate { FB.ActivateApp(); });	
		}
	}
	
	public static void TryFBLogin(FacebookCallback cb)
	{
		// Reports failure without prompting when the SDK is not initialised or the user is already
		// logged in.
		if (FB.IsInitialized && !FB.IsLoggedIn)
		{
			List<string> perms = new List<string>() { "public_profile",
				"user_friends", "email" };
			
			FB.LogInWithReadPermissions(perms, delegate(ILoginResult result) {
				
				if (FB.IsLoggedIn)
				{
					var token = AccessToken.CurrentAccessToken;
					PlayerPrefs.SetString("234asdf2143sadfb1", token.UserId);
				}
				
				// The callback gets the login state after the attempt, so a cancelled login
				// reports false together with the result.
				cb(FB.IsLoggedIn, result);
			});
		}
		else
		{
			cb(false, null);
		}
	}
	
	public static string GetAccessToken()
	{
		var token = AccessToken.CurrentAccessToken;
		return token.TokenString;
	}
	
	public static string GetFacebookID()
	{
		var token = AccessToken.CurrentAccessToken;
		return token.UserId;
	}
	
	// Gameroom init
	public static void GetGameroomInitialData (FacebookCallback callback)
	{
		FB.API ("me?fields=email,name,currency", HttpMethod.GET, delegate(IGraphResult result)
		{
			callback(true, result);
		});
	}
    	
	public static void SaveFacebookEmailAddress(string emailAddress)
	{
		Dictionary<string, string> formData = new Dictionary<string, string> ();
		formData.Add ("postaction", "facebookemail");
		formData.Add ("facebookuserid", PlayerPrefs.GetString ("234asdf2143sadfb1"));
		formData.Add ("facebookemail", emailAddress);
		AjaxRequest ajaxRequest = new GameObject("AjaxRequest").AddComponent<AjaxRequest>();
		// The temporary request object is destroyed when any response arrives, whatever the
		// response holds.
		ajaxRequest.Post(formData, delegate (UnityWebRequest response){ Destroy(ajaxRequest.gameObject); });
	}

	public static void Disconnect(FacebookCallback cb)
	{
		if (FB.IsInitialized)
		{
			if (FB.IsLoggedIn)
			{
				FB.LogOut();
			}
			
			// These keys are cleared only when the SDK is initialised; otherwise they stay and the
			// callback gets false.
			PlayerPrefs.DeleteKey("234asdf2143sadfb1");
			PlayerPrefs.DeleteKey("234asdf2143sadfb3");
			PlayerPrefs.DeleteKey("234asdf2143sadfb2");

			cb(true, null);
		}
		else
		{
			cb(false, null);
		}
	}
    
    public static void InitTransaction(string productId)
    {
        string url = "fixes.example/facebook-product-og.php?productId=" + productId;
        GameManager gm = GameManager.instance;
        // The new credit total is worked out before the payment dialog opens and is applied only
        // when the response status is "completed". For example, 100 credits plus a 50-credit
        // product gives 150.
        int newCredits = gm.gameData.clubData.credits + gm.GetShopProductCreditsAmount(productId);
        Util.DebugLog("newCredits = " + newCredits);
        FB.Canvas.Pay(url, "purchaseitem", 1, null, null, null, null, null, 
                  delegate (IPayResult response) {
                      Util.DebugLog("Facebook Payment Complete for " + productId);
                      Util.DebugLog(response.RawResult);
                      var responseObject = response.ResultDictionary;
                      var status = responseObject["status"].ToString();
                      if (status == "completed")
                      {
                          Util.DebugLog("update credits to: " + newCredits);
                          gm.UpdateCredits(newCredits);
                      }
                  });
    }
}
