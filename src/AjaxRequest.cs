/*
 * Sends form posts to the game server as coroutines and routes the reply. Post adds platform and
 * app version, and, when a session id is stored and the caller gave none, that id plus the device
 * identifier; it then picks one of two hosts from Util.IsGameLevelOnePublished. On failure,
 * WaitForPostRequest posts a diagnostic log to a separate endpoint and shows an error chosen by
 * the postaction field. On success it checks the JSON for maintenance, then a required update,
 * then a session id, and the caller's callback runs only in the last case.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using SimpleJSON;

public class AjaxRequest : MonoBehaviour
{
    private int requestAttempts = 0;

    /// <summary>
    /// Starts a request only while requestAttempts is below 2 and otherwise returns null, so
    /// callers must handle a null Coroutine.
    /// </summary>
    public Coroutine Post(Dictionary<string, string> postData, AjaxRequestWWWCallback callback)
    {
        Coroutine c = null;

        if (requestAttempts < 2) {
            // These Add calls change the caller's dictionary and throw if the key is already
            // present, so the same dictionary can't be passed to Post twice.
            postData.Add("platform", ((int) Platform.type).ToString());
            postData.Add("version", Application.version);

            // A sessionid supplied by the caller takes precedence, and in that case no
            // pushdeviceid is added either.
            if (PlayerPrefs.HasKey("ASDFLKJASFD2321-O1000zk") && !postData.ContainsKey("sessionid")) {
                postData.Add("sessionid", PlayerPrefs.GetString("ASDFLKJASFD2321-O1000zk"));
                postData.Add("pushdeviceid", SystemInfo.deviceUniqueIdentifier);
            }

            string url = "https://game3.sportsgame.example/sma-ajax.php";
            if (Util.IsGameLevelOnePublished()) {
                url = "https://testapp.sportsgame.example/sma-ajax.php";
            }

            c = StartCoroutine(WaitForPostRequest(Uri.EscapeUriString(url), postData, callback));
        }

        return c;
    }

    /// <summary>
    /// Builds one line of context and posts it as the form field log. The line holds the stored
    /// client id if any, every post field with sessionid masked, the STATUS header, the action, the
    /// error, the response code and the body.
    /// </summary>
    private void SendErrorToFixesServer(string action, UnityWebRequest www, Dictionary<string, string> postData)
    {
        string log = "SendErrorToFixesServer() ";
        if (PlayerPrefs.HasKey("ASDFLKJASFD2321-S01zk")) {
            log += " cid: " + PlayerPrefs.GetString("ASDFLKJASFD2321-S01zk");
        }
        log += ", postData: ";

        foreach (KeyValuePair<string, string> pair in postData) {
            log += ", " + pair.Key + ": " + (pair.Key == "sessionid" ? "***" : pair.Value);
        }

        if (www.GetResponseHeader("STATUS") != null) {
            log += ", *responseHeader.STATUS = " + www.GetResponseHeader("STATUS") + "*";
        }

        log += ", postAction: " + action + ", response.error: " + www.error + ", responseCode: " + www.responseCode + ", response.text: " + www.downloadHandler.text;
        WWWForm form = new WWWForm();
        form.AddField("log", log);
        UnityWebRequest errorRequest = UnityWebRequest.Post("https://fixes.sportsgame.example/dev-test.php", form);
        // The send is neither yielded nor checked, so reporting never delays the error handling
        // that follows.
        errorRequest.Send();
    }

    private void HandleSpecificError(Dictionary<string, string> postData, AjaxRequestWWWCallback callback, UnityWebRequest www)
    {
        Util.DebugLog("###AjaxRequest.HandleSpecificError()");
        // A request without a postaction field gets no report and no message for the user.
        if (postData.ContainsKey("postaction") ) {
            string postAction = postData["postaction"];
            SendErrorToFixesServer(postAction, www, postData);
            GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
            Util.DebugLog("###AjaxRequest.HandleSpecificError(), postaction:" + postData["postaction"]);
            Util.DebugLog("### waitForPostRequest() www.text: " + www.downloadHandler.text);
            // Login and club-data failures show a retry toast. Purchase and leaderboard failures
            // show a dialog, and tournament polling restarts. Any other action shows a retry toast
            // and clears matchJustFinished.
            switch (postAction) {
                case "authenticate":
                case "clubdataunity":
                    gm.ShowToast(Translation.GetText("error-tryagain"), false);
                    break;
                case "buycredits":
                    InfoBox.Show(Translation.GetText("error-error"), Translation.GetText("error-credits"), null, true, true);
                    break;
                case "leaderboarddata":
                    InfoBox.Show(Translation.GetText("error-error"), Translation.GetText("error-leaderboard"), null, true, true);
                    break;
                case "getTournamentData":
                    // Restart the coroutine
                    StartCoroutine(Tournaments.instance.PollTournamentData());
                    break;
                default:
                    Util.DebugLog("###HandleSpecificError() in default");
                    gm.ShowToast(Translation.GetText("error-retry"), false);
                    gm.matchJustFinished = false;
                    break;
            }
        }
    }

    /// <summary>
    /// Turns the bad-connection feedback on for the given number of seconds, then off again.
    /// </summary>
    IEnumerator ShowBadConnectivityIcon(float seconds)
    {
        Util.DebugLog("###ShowBadConnectivityIcon()");
        GameManager gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        gameManager.ToggleBadConnectionFeedback(true);
        yield return new WaitForSeconds(seconds);
        gameManager.ToggleBadConnectionFeedback(false);
    }

    IEnumerator WaitForPostRequest(string url, Dictionary<string, string> postData, AjaxRequestWWWCallback callback)
    {
        WWWForm form = new WWWForm();
        foreach (KeyValuePair<string, string> pair in postData) {
            form.AddField(pair.Key, pair.Value);
            Util.DebugLog("###AjaxRequest.Post() key = " + pair.Key + ", value = " + (pair.Key == "sessionid" ? "***" : pair.Value));
        }

        UnityWebRequest www = UnityWebRequest.Post(Uri.EscapeUriString(url), form);
        yield return www.Send();

        // A STATUS header containing 200 overrides Unity's error flags: an HTTP error with STATUS
        // 200 OK counts as success. A missing or empty header leaves the flags as they are.
        bool hasErrors = www.isNetworkError || www.isHttpError;
        if (hasErrors) {
            string responseHeaderStatus = www.GetResponseHeader("STATUS");
            if (!string.IsNullOrEmpty(responseHeaderStatus)) {
                hasErrors = !responseHeaderStatus.Contains("200");
            }
        }

        // check for errors
        if (hasErrors) {
            Util.DebugLog("### waitForPostRequest() response.error: " + www.error + " response.text: " + www.downloadHandler.text);
            // On error the callback is never invoked.
            HandleSpecificError(postData, callback, www);
        } else {
            requestAttempts = 0;
            // show response
            Util.DebugLog("### waitForPostRequest() www.text: " + www.downloadHandler.text);

            GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
            // A successful reply clears any bad-connection feedback still showing.
            gm.ToggleBadConnectionFeedback(false);

            JSONNode json = JSON.Parse(www.downloadHandler.text);

            // Maintenance wins over every other field, so its dialog shows even when a session id
            // is also present.
            JSONNode mmNode = json["MaintenanceMode"];
            if (mmNode != null) {
                InfoBoxButton[] maintenanceMessageButtons = new InfoBoxButton[1];
                maintenanceMessageButtons[0] = new InfoBoxButton(Translation.GetText("close"), InfoBoxButton.ACTION_CLOSE);
                InfoBox.Show(Translation.GetText("maintenance-title"), Translation.GetText("maintenance-message"), maintenanceMessageButtons, false, true);
            } else {
                JSONNode reqVersionNode = json["RequiredVersion"];
                if (reqVersionNode != null) {
                    // On platforms that are neither Android nor iPhone, a RequiredVersion reply
                    // shows nothing and still skips the callback.
                    if (Platform.type.Equals(PlatformType.Android)) {
                        InfoBoxButton[] maintenanceMessageButtons = new InfoBoxButton[1];
                        maintenanceMessageButtons[0] = new InfoBoxButton(Translation.GetText("update-button"), InfoBoxButton.ACTION_SHOW_APP_STORE);
                        InfoBox.Show(Translation.GetText("update-title"), Translation.GetText("update-message"), maintenanceMessageButtons, false, true);
                    } else if (Application.platform == RuntimePlatform.IPhonePlayer) {
                        InfoBoxButton[] maintenanceMessageButtons = new InfoBoxButton[1];
                        maintenanceMessageButtons[0] = new InfoBoxButton(Translation.GetText("update-button"), InfoBoxButton.ACTION_SHOW_APP_STORE);
                        InfoBox.Show(Translation.GetText("update-title"), Translation.GetText("update-message"), maintenanceMessageButtons, false, true);
                    }
                } else {
                    JSONNode cidNode = json["SessionID"];
                    if (cidNode != null) {
                        Util.DebugLog("###waitForPostRequest SessionID received");
                        // The returned id replaces the stored one before the callback runs, so
                        // requests made from inside the callback carry it.
                        PlayerPrefs.SetString("ASDFLKJASFD2321-O1000zk", (string)cidNode);
                        callback(www);
                    } else {
                        // A successful reply without SessionID is treated as a lost session. The
                        // stored id is removed and authentication starts again, with no callback.
                        Util.DebugLog("###waitForPostRequest deleting PREFS_SESSION_ID key");
                        PlayerPrefs.DeleteKey("ASDFLKJASFD2321-O1000zk");
                        GameObject gameManagerObject = GameObject.Find("GameManager");
                        GameManager manager = (GameManager)gameManagerObject.GetComponent(typeof(GameManager));
                        manager.AuthenticateUser();
                    }
                }
            }
        }
    }
}
