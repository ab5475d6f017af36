/*
 * Clears saved preferences and moves to the menu scene on start. A separate coroutine logs in as
 * the fixed customer id cid by posting to the login endpoint. It then stores the returned platform
 * and customer identifiers in PlayerPrefs before loading the same menu scene.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using SimpleJSON;

public class GhostLogin : MonoBehaviour
{
    const int cid = 0;

    // Use this for initialization
    void Start()
    {
        // Every PlayerPrefs key is cleared before the menu loads, so the menu starts with no
        // stored values.
        PlayerPrefs.DeleteAll();
        SceneManager.LoadScene("GeneratedMenu");
    }

    IEnumerator GLoginRequest()
    {
        Debug.Log("GhostLogin.GLoginRequest()");

        WWWForm form = new WWWForm();
        form.AddField("gcid", cid.ToString());

        UnityWebRequest www = UnityWebRequest.Post("https://game3.example/sma-glog.php?gcid=" + cid + "&tok=YOUR_TOKEN_HERE", form);
        // Only a reply with neither a network error nor an HTTP error reaches the callback;
        // failures end silently.
        yield return www.Send();
        if (!www.isNetworkError && !www.isHttpError)
        {
            GLoginRequestCallback(www);

        }
    }

    public void GLoginRequestCallback(UnityWebRequest response)
    {
        Debug.Log("###GhostLogin.GLoginRequestCallback() error: " + response.error);
        Debug.Log("###GhostLogin.GLoginRequestCallback() response: " + response.downloadHandler.text);
        var jsonNode = JSON.Parse(response.downloadHandler.text);

        var customerData = jsonNode["Data"];
        // Stored values are written only when the reply contains a "Data" object.
        if (customerData != null)
        {
            Debug.Log("###GLoginRequestCallback customerData exists");
            Debug.Log("###GLoginRequestCallback customerData.CustomerID: " + customerData["CustomerID"]);
            Debug.Log("###GLoginRequestCallback customerData.PlatformUserID: " + customerData["PlatformUserID"]);
            Debug.Log("###GLoginRequestCallback customerData.PlatformUserName: " + customerData["PlatformUserName"]);
            Debug.Log("###GLoginRequestCallback customerData.Language: " + customerData["Language"]);
            Debug.Log("###GLoginRequestCallback customerData.Registered: " + customerData["Registered"]);

            // One key is removed and four are set from the reply, with the platform user ID stored
            // under two keys, before the menu scene is loaded.
            PlayerPrefs.DeleteKey("ASDFLKJASFD2321-O1000zk");
            PlayerPrefs.SetString("ASDFLKJASFD2321-L03zk", customerData["PlatformUserID"]);
            PlayerPrefs.SetString("ASDFLKJASFD2321-L04zk", customerData["PlatformUserName"]);
            PlayerPrefs.SetString("ASDFLKJASFD2321-S01zk", customerData["CustomerID"]);
            PlayerPrefs.SetString("ASDFLKJASFD2321-O2000zk", customerData["PlatformUserID"]);
            Debug.Log("Logged in as customer: " + PlayerPrefs.GetString("ASDFLKJASFD2321-S01zk"));
            SceneManager.LoadScene("GeneratedMenu");
        }
    }
}
