using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// On the "SocketClient" object: the clan's live channel. A command is a set of post fields with
/// its "postaction", as for the game server; it is posted to the server (AjaxRequest) and the
/// answer is handed to the Clan handler for that command. The channel counts as connected once
/// the login has given a socket address.
/// </summary>
public class SocketClient : MonoBehaviour
{
    public bool GetSocketConnected()
    {
        return PlayerPrefs.GetString("ASDFLKJASFD2321-S06zkasf22") != string.Empty;
    }

    public void SendCommandToSocket(Dictionary<string, string> command)
    {
        string postaction = command["postaction"];
        AjaxRequest request = gameObject.AddComponent<AjaxRequest>();
        request.Post(command, response => HandleResponse(postaction, response));
    }

    /// <summary>
    /// Asks for the friends list again; the answer replaces gameData.friendsList.
    /// </summary>
    public void SendFriendList()
    {
        Dictionary<string, string> command = new Dictionary<string, string>();
        command.Add("postaction", "getFriendList");
        SendCommandToSocket(command);
    }

    void HandleResponse(string postaction, UnityWebRequest response)
    {
        string data = response.downloadHandler.text;
        Clan clan = Clan.instance;
        switch (postaction)
        {
            case "getFriendList":
                GameManager.instance.gameData.friendsList = JsonUtility.FromJson<GameData>(data).friendsList;
                break;
            case "sendPlayerDonation":
                clan.sendPlayerDonationCallBack(data, true);
                break;
            case "sendPlayerRequestMessage":
                clan.SendPlayerRequestDataHandler(data, true);
                break;
            case "sendClanMessage":
            case "createFriendlyMessage":
            case "promoteClanMember":
            case "demoteClanMember":
                clan.PushedClanMessageHandler(data);
                break;
            case "kickClanMember":
                clan.PushedClanMessageHandler(data, true);
                break;
            case "deleteFriendlyMessages":
                clan.DeleteFriendlyMessageHandler(data);
                break;
            case "acceptFriendRequest":
                clan.FriendAcceptDataHandler(data);
                break;
            case "rewardFacebookInviters":
                clan.RewardFacebookInvitersDataHandler(data);
                break;
            case "joinClan":
            case "acceptClanInvite":
            case "acceptClanTagInvite":
                GameManager.instance.gameData.clanData = JsonUtility.FromJson<GameData>(data).clanData;
                GameManager.instance.DrawClanPage();
                break;
            default:
                Util.DebugLog("###SocketClient " + postaction + ": " + data);
                break;
        }
    }
}
