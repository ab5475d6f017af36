/*
 * Reads a deep link stored in PlayerPrefs, strips the scheme, splits the type from its parameters
 * at '?', takes the first parameter with "tag=" removed, and sends it to the friend or league
 * handler. The stored key is deleted afterwards unless a league link arrives while club level is
 * below 2, so that link stays for a later call. Malformed or unknown links are deleted too.
 */
using UnityEngine;

public static class DeepLinking
{
    private const string DEEP_LINK_URL_SCHEME = "footballclash://";
    private const string DEEP_LINK_TYPE_FRIEND = "add_friend";
    private const string DEEP_LINK_TYPE_CLAN = "join_league";

    /// <summary>
    /// Checks to see if there's any stored deeplink, then handles it.
    /// </summary>
    public static void HandleDeepLinks()
    {
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        bool deepLinkCompleted = true;
        string storedLink = PlayerPrefs.GetString("ASDFLKJASFD2321-O6000DLD1", null);
        if (!string.IsNullOrEmpty(storedLink))
        {
            Util.DebugLog("Deeplink data: " + storedLink);
            storedLink = storedLink.Replace(DEEP_LINK_URL_SCHEME, string.Empty);
            // Deep link format:
            // deepLinkType?tag=value&tag2=value2&etc...
            string[] linkArray = storedLink.Split('?');
            // For "join_league?tag=ABC" the type is join_league and the value is ABC.
            if (linkArray.Length >= 2)
            {
                string deepLinkType = linkArray[0];
                Util.DebugLog("deepLinkType: " + deepLinkType);
                string linkParams = linkArray[1];
                string[] linkParamMap = linkParams.Split('&');
                // We expect only 1 deeplink parameter. Discard the rest, if they exist.
                if (linkParamMap.Length > 0)
                {
                    string deeplinkValue = linkParamMap[0].Replace("tag=", string.Empty);
                    Util.DebugLog("tag: " + deeplinkValue);
                    switch (deepLinkType)
                    {
                        case DEEP_LINK_TYPE_FRIEND:
                            Util.DebugLog("Handling friend deeplink");
                            HandleFriendLink(deeplinkValue);
                            break;
                        case DEEP_LINK_TYPE_CLAN:
                            Util.DebugLog("Handling league deeplink");
                            // Below level 2 the league link is kept by clearing deepLinkCompleted.
                            if (gm.gameData.clubData.level >= 2)
                            {
                                HandleClanLink(deeplinkValue);
                            } else
                            {
                                deepLinkCompleted = false;
                            }
                            break;
                        default: break;
                    }
                } else
                {
                    Util.DebugLog("Invalid deep link parameters. data: " + storedLink);
                }
            } else
            {
                Util.DebugLog("Invalid deep link data: " + storedLink);
            }

            if (deepLinkCompleted)
            {
                PlayerPrefs.DeleteKey("ASDFLKJASFD2321-O6000DLD1");
            }
        }
    }

    private static void HandleFriendLink(string inviteCode)
    {
        Clan clan = GameObject.Find("Clan").GetComponent<Clan>();
        clan.AcceptFriendLinkInvite(inviteCode);
    }

    /// <summary>
    /// Adds a leading '#' to the tag. If the player's clan has the same tag, a toast is shown;
    /// otherwise a yes/no modal, worded by whether the player already has a clan, joins on yes.
    /// </summary>
    private static void HandleClanLink(string clanTag)
    {
        GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        if (!clanTag.StartsWith("#"))
        {
            clanTag = "#" + clanTag;
        }
        if (gm.gameData.clanData.clanID > 0 && clanTag == gm.gameData.clanData.clanTag)
        {
            gm.ShowToast(Translation.GetText("league-invite-already-member"), false);
        } else
        {
            string joinClanMessage;
            if (gm.gameData.clanData.clanID > 0)
            {
                joinClanMessage = Translation.GetText("league-invite-already-member-other-league");
            } else
            {
                joinClanMessage = Translation.GetText("friend-league-join-confirm");
            }

            ModalController.Instance().ShowGenericModal
            (
                joinClanMessage, delegate
                {
                    DoJoinClan(clanTag);
                }, Translation.GetText("string-yes"), Translation.GetText("string-no")
            );
        }
    }

    /// <summary>
    /// The invite modal is closed before the clan join call.
    /// </summary>
    private static void DoJoinClan(string clanTag)
    {
        // Close the "accept general invite" modal.
        ModalController.Instance().closeModal();

        Clan clan = GameObject.Find("Clan").GetComponent<Clan>();
        clan.AcceptClanInviteUsingTag(clanTag);
    }
}
