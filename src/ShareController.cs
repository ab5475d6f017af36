/*
 * Builds an invite link and opens the Android share sheet with it. Clan invites build the link
 * straight away from the clan tag held by the GameManager. Friend invites first post a request to
 * the server and carry on in the response callback with the returned code. Both paths meet in
 * ShareLink, which formats the link text and sends it with an empty subject.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using System;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Analytics;

/*
    This script is attached to an object that doubles as a button and allows the user to share a link to invite somebody to play the game
*/

public class ShareController : MonoBehaviour
{

    public void ShareClanLink()
    {
        GameManager gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        ShareLink(ShareType.League, gameManager.gameData.clanData.clanTag);
    }

    public void ShareFriendLink()
    {
        // A new AjaxRequest component is added to this object on every call, and nothing is shared
        // until the reply reaches GetShareCodeResponse.
        AjaxRequest request = gameObject.AddComponent(typeof(AjaxRequest)) as AjaxRequest;
        Dictionary<string, string> formData = new Dictionary<string, string>();
        formData.Add("postaction", "getFriendShareCode");
        request.Post(formData, this.GetShareCodeResponse);
    }

    /// <summary>
    /// Shares the code field from the JSON reply as a friend link, then records the invite with
    /// both analytics services once the share sheet has been requested.
    /// </summary>
    public void GetShareCodeResponse(UnityWebRequest response)
    {
        GameManager gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        var N = JSON.Parse(response.downloadHandler.text);
        string tag = N["code"];
        ShareLink(ShareType.Friend, tag);

        Analytics.CustomEvent("SendInvite");
        AppsFlyer.trackEvent ("SendInvite", "true");
    }

    private void ShareLink(ShareType shareType, string tag)
    {
        string shareString = GetShareLink(tag, shareType);

        ShareTextAndroid(shareString, string.Empty);
    }

    private string GetShareLink(string tag, ShareType shareType)
    {
        GameManager gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

        int platform = 0;

        platform = 1;

        string prefaceText = string.Empty;

        // Only League and Friend pick a translated preface; any other value leaves it empty, so
        // the text starts with a space.
        switch(shareType)
        {
            case ShareType.League:
                prefaceText = Translation.GetText("league-invite-link");
            break;

            case ShareType.Friend:
                prefaceText = Translation.GetText("friend-invite-link");
            break;
        }

        string shareString = prefaceText + " ";

        shareString += "https://link.game.example/invite/?";
        // Hash signs are removed, so a tag such as #ABC becomes ABC in the query.
        shareString += "tag=" + tag.Replace("#", string.Empty);
        shareString += "&platform=" + platform;
        shareString += "&lang=" + Application.systemLanguage.ToString();
        shareString += "&type=" + GetShareTypeParamText(shareType);
        shareString += "&app=" + Application.identifier;

        return shareString;
    }

    private void ShareTextIOS(string text)
    {

    }

    /// <summary>
    /// Wraps a text/plain ACTION_SEND intent carrying the subject and text in a system chooser and
    /// starts it from Unity's current activity, using Android Java interop.
    /// </summary>
    private void ShareTextAndroid(string text, string subject)
    {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Via");
        currentActivity.Call("startActivity", jChooser);
    }

    /// <summary>
    /// Lowercases the enum name, so ShareType.Friend gives friend.
    /// </summary>
    private string GetShareTypeParamText(ShareType shareType)
    {
        return shareType.ToString().ToLower();
    }
}
