/*
 * Handles three jobs for the game manager: feedback after a player card returns from the upgrade
 * screen, a disk-backed cache of downloaded player images, and direct friendly match invites. The
 * image cache is a dictionary keyed by URL. LoadCachedImagesFromDisk fills it,
 * LoadPlayerImageFromCache reads and extends it and sets cacheNeedsSaving, and SaveCachedImages
 * writes it under the "SavedPlayers" key. Invites arrive as JSON strings through
 * DirectFriendlyHandler and are shown by ShowFriendlyInviteToast. That method stores the requester
 * in friendlyRequesterCid, which RejectDirectFriendlyGame sends to the server when the player
 * cancels.
 */
using Facebook.Unity;
using Newtonsoft.Json;
using SimpleJSON;
using BRITEVEX.Player.PlayerFunctions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class GameManager : MonoBehaviour
{
    public static GameManager instance = null;

    public static int[] specialPacks = { 0, 1, 21 };

    /// <summary>
    /// Snapshot of a pack's rewards taken from PackData; the arrays are held by reference, so later
    /// changes to the source arrays show through here.
    /// </summary>
    private class PackDataArchive
    {
        public int cash;
        public int coins;
        public int[] xpPerPlayer;
        public int[] playerIDs;
        public int[] newPlayers;
        public int totalCards;

        public PackDataArchive(PackData data)
        {
            this.cash = data.CashBonus;
            this.coins = data.CreditBonus;
            this.xpPerPlayer = data.levelProgressPlayersCount;
            this.playerIDs = data.levelProgressPlayers;
            this.newPlayers = data.addedPlayers;
            this.totalCards = data.rewardCount;
        }
    }

    /// <summary>
    /// Shows the manager-points gain for an upgraded card and grants level achievements. With a
    /// playerID of 0 (the default), or gameData.success other than 1, it only stores the id and
    /// re-enables swiping. The card is looked up by name, so a GameObject named "tactics" or
    /// "squad" plus the id must exist in the scene.
    /// </summary>
    public void ReturnFromPlayerUpgrade(int playerID = 0)
    {
        upgradePlayerId = playerID;
        // Swipe input is turned back on before the success check, so this happens on every return.
        GameObject.Find("TouchInput").GetComponent<MobileInput>().SetSwipeState(true);
        if (gameData.success == 1 && upgradePlayerId != 0)
        {
            GameObject card;
            // Players in the tactics lineup are shown by cards named "tactics<id>", others by
            // "squad<id>"; for example, id 42 in the lineup finds "tactics42".
            if (Array.IndexOf(gameData.tacticsData.lineup, upgradePlayerId) > -1)
            {
                card = GameObject.Find("tactics" + upgradePlayerId);
            }
            else
            {
                card = GameObject.Find("squad" + upgradePlayerId);
            }
            // XP is computed from the card's level minus one and its rating. It is shown as a
            // "+points" toast on the card and passed to UpdateLevelPointsFeedback together with
            // the club's manager points.
            int points = PlayerFunctions.GetLevelUpgradeXPGained(card.transform.GetComponent<PlayerCard>().PlayerData.level - 1, card.transform.GetComponent<PlayerCard>().PlayerData.rating);
            card.transform.Find("MPTextToast").GetComponent<Text>().text = "+" + points;
            UpdateLevelPointsFeedback(gameData.clubData.managerPoints, points, card);
            // Card types 0, 1 and 2 each have their own three achievement levels: 3/6/10, 3/6/8
            // and 3/4/5. Only an exact match fires, so a type 1 card now at level 6 earns
            // ProfessionalPlayerSuperb, while one at level 7 earns nothing; other types earn
            // nothing.
            int type = PlayerFunctions.GetPlayerCardType(card.transform.GetComponent<PlayerCard>().PlayerData.rating, "N");
            if (type == 0)
            {
                if (card.transform.GetComponent<PlayerCard>().PlayerData.level == 3)
                {
                    AchievementAchieved(Achievement.type.SquadPlayerGood);
                }
                else if (card.transform.GetComponent<PlayerCard>().PlayerData.level == 6)
                {
                    AchievementAchieved(Achievement.type.ProfessionalPlayerGood);
                }
                else if (card.transform.GetComponent<PlayerCard>().PlayerData.level == 10)
                {
                    AchievementAchieved(Achievement.type.VeteranPlayerGood);
                }
            }
            else if (type == 1)
            {
                if (card.transform.GetComponent<PlayerCard>().PlayerData.level == 3)
                {
                    AchievementAchieved(Achievement.type.SquadPlayerSuperb);
                }
                else if (card.transform.GetComponent<PlayerCard>().PlayerData.level == 6)
                {
                    AchievementAchieved(Achievement.type.ProfessionalPlayerSuperb);
                }
                else if (card.transform.GetComponent<PlayerCard>().PlayerData.level == 8)
                {
                    AchievementAchieved(Achievement.type.VeteranPlayerSuperb);
                }
            }
            else if (type == 2)
            {
                if (card.transform.GetComponent<PlayerCard>().PlayerData.level == 3)
                {
                    AchievementAchieved(Achievement.type.SquadPlayerElite);
                }
                else if (card.transform.GetComponent<PlayerCard>().PlayerData.level == 4)
                {
                    AchievementAchieved(Achievement.type.ProfessionalPlayerElite);
                }
                else if (card.transform.GetComponent<PlayerCard>().PlayerData.level == 5)
                {
                    AchievementAchieved(Achievement.type.VeteranPlayerElite);
                }
            }
        }
    }
    /// <summary>
    /// Removes the saved image cache from ES2 storage; the in-memory dictionary is left as it is.
    /// </summary>
    void DeleteCachedImages()
    {
        ES2.Delete("SavedPlayers");
    }

    /// <summary>
    /// Replaces the in-memory cache with the saved dictionary when one exists; with no saved data
    /// the current dictionary stays unchanged.
    /// </summary>
    void LoadCachedImagesFromDisk()
    {
        try
        {
            if (ES2.Exists("SavedPlayers"))
            {

                cachedPlayerImages = ES2.LoadDictionary<string, ImageCache>("SavedPlayers");
            }
        }
        catch (Exception ex)
        {
            // A failed load falls back to an empty dictionary, so later lookups and additions
            // still have a cache to work with.
            Util.DebugLog("Failed to load cache: " + ex.Message);
            cachedPlayerImages = new Dictionary<string, ImageCache>();
        }
    }

    void SaveCachedImages()
    {
        try
        {
            // lastSavedCount is recorded before the save, and exceptions from ES2.Save are
            // swallowed, so the count changes even when the write fails.
            lastSavedCount = cachedPlayerImages.Count;
            Util.DebugLog("saving cache images, imageCache.Count = " + cachedPlayerImages.Count);

            ES2.Save(cachedPlayerImages, "SavedPlayers");
        }
        catch (Exception)
        {

        }
    }

    /// <summary>
    /// Coroutine that puts a player image on imageToChange, from the cache when possible and
    /// otherwise by downloading it. With loadSmall set, the "_small" variant is requested first,
    /// and a failed download may fall back to the full-size image.
    /// </summary>
    public IEnumerator LoadPlayerImageFromCache(string imageUrl, SpriteRenderer imageToChange, bool loadSmall = true)
    {
        string urlToUse = String.Empty;
        if (loadSmall)
        {
            // Builds the small URL by inserting "_small" before the extension; for example,
            // "p12.png" becomes "p12_small.png".
            string ext = System.IO.Path.GetExtension(imageUrl);
            urlToUse = imageUrl.Replace(ext, String.Empty);
            urlToUse += "_small";
            urlToUse += ext;
        }
        else
        {
            urlToUse = imageUrl;
        }
        bool imageIsCached = cachedPlayerImages.ContainsKey(urlToUse);
        bool refreshCache = false;
        // Entries older than 7 days count as stale: they are downloaded again and overwritten
        // rather than used.
        if (imageIsCached) refreshCache = (DateTime.Now - cachedPlayerImages[urlToUse].dateStored).TotalDays > 7;

        if (imageIsCached && !refreshCache)
        {
            Sprite sprit = cachedPlayerImages[urlToUse].sprite;
            // A new centred sprite at 100 pixels per unit is made over the cached texture, so each
            // target gets its own Sprite object. A cache hit leaves the target's active state as
            // it was.
            Sprite newSprite = Sprite.Create(sprit.texture, new Rect(0, 0, sprit.texture.width, sprit.texture.height), new Vector2(0.5f, 0.5f), 100.0F);
            imageToChange.sprite = newSprite;
        }
        else
        {
            // The target stays hidden while downloading and is shown again only when a download
            // succeeds.
            imageToChange.gameObject.SetActive(false);
            WWW www = new WWW(urlToUse);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                // For data packs 0 and 1, a failed small image is only logged and not retried at
                // full size. For other packs, the full-size URL is tried in a new coroutine. A
                // failed full-size download does nothing further.
                if (loadSmall && gameData.dataPackID != 0 && gameData.dataPackID != 1)
                {
                    StartCoroutine(LoadPlayerImageFromCache(imageUrl, imageToChange, false));
                }
                else if (gameData.dataPackID == 0 || gameData.dataPackID == 1)
                {
                    Util.DebugLog("Failed to load _small image for datapack " + gameData.dataPackID);
                }
            }
            else
            {
                Texture2D text = www.texture;
                byte[] story = text.EncodeToPNG();
                Sprite newSprite = Sprite.Create(text, new Rect(0, 0, text.width, text.height), new Vector2(0.5f, 0.5f));
                // The target may have been destroyed during the download, so it is checked before
                // use; the cache is updated either way.
                if (imageToChange != null)
                {
                    imageToChange.sprite = newSprite;
                    imageToChange.gameObject.SetActive(true);
                }
                // A stale entry is updated in place and a new URL is added; the ContainsKey check
                // keeps a refreshed entry from being added a second time.
                if (refreshCache)
                {
                    ImageCache.UpdateImageCache(urlToUse, DateTime.Now, newSprite, cachedPlayerImages);
                }
                if (!cachedPlayerImages.ContainsKey(urlToUse))
                {

                    ImageCache.AddImageToCache(urlToUse, DateTime.Now, newSprite, cachedPlayerImages);

                }
                // Only marks the cache dirty; writing to disk is left to SaveCachedImages.
                cacheNeedsSaving = true;
            }
        }
    }

    public void ShowFriendlyInviteToast(DirectFriendlyData data)
    {
        // Forwards the fields of a DirectFriendlyData, with an empty message.
        ShowFriendlyInviteToast(String.Empty, data.clubName, data.gamePoints, data.betAmount, data.roomID, data.clubID, data.customerID);
    }
    /// <summary>
    /// Fills both invite toasts with the requester's name, game points and text, but shows only
    /// one: the full toast when no modal is open, the small one otherwise. Only the full toast has
    /// the join and cancel buttons wired here.
    /// </summary>
    public void ShowFriendlyInviteToast(string message, string playerName, int GamePoints, int betAmount, string roomID, int opponentClubId, int opponentCustomerId)
    {
        GameObject inviteSmallToast = GameObject.Find("GeneralCanvas").transform.Find("PopDownInviteSmall").gameObject;

        GameObject inviteToast = GameObject.Find("GeneralCanvas").transform.Find("PopDownInvite").gameObject;
        // Stored so that cancelling can tell the server which requester was turned down.
        friendlyRequesterCid = opponentCustomerId;
        if (ModalController.Instance().ModalCount == 0)
        {
            inviteToast.SetActive(true);
            inviteToast.GetComponent<Animator>().enabled = true;
        }
        else
        {
            inviteSmallToast.SetActive(true);
        }
        GameObject joinButton = inviteToast.transform.Find("FriendlyMatchPlayButton").gameObject;
        GameObject joinButtonDisabled = inviteToast.transform.Find("FriendlyMatchPlayButtonDisabled").gameObject;
        GameObject cancelButton = inviteToast.transform.Find("FriendlyMatchCancelButton").gameObject;
        inviteToast.transform.Find("PlayerName").GetComponent<Text>().text = playerName;
        inviteSmallToast.transform.Find("PlayerName").GetComponent<Text>().text = playerName;
        inviteToast.transform.Find("PointsPanel").gameObject.transform.Find("GamePoints").GetComponent<Text>().text = GamePoints.ToString();
        inviteSmallToast.transform.Find("PointsPanel").gameObject.transform.Find("GamePoints").GetComponent<Text>().text = GamePoints.ToString();
        inviteToast.transform.Find("FriendlyMatchText").GetComponent<Text>().text = Translation.GetText("looking-for-friendly");
        inviteSmallToast.transform.Find("FriendlyMatchText").GetComponent<Text>().text = Translation.GetText("looking-for-friendly");

        joinButton.transform.Find("AmountText").GetComponent<Text>().text = betAmount.ToString();
        joinButton.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("fixture-join");
        joinButton.transform.Find("BetText").GetComponent<Text>().text = Translation.GetText("fixture-join");
        cancelButton.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("dp-canc");
        // A non-zero bet shows the bet label, cash icon and amount on the join button; a zero bet
        // shows the plain join label.
        if (betAmount != 0)
        {
            joinButton.transform.Find("Text").gameObject.SetActive(false);
            joinButton.transform.Find("BetText").gameObject.SetActive(true);
            joinButton.transform.Find("CashImage").gameObject.SetActive(true);
            joinButton.transform.Find("AmountText").gameObject.SetActive(true);
        }
        else
        {
            joinButton.transform.Find("Text").gameObject.SetActive(true);
            joinButton.transform.Find("BetText").gameObject.SetActive(false);
            joinButton.transform.Find("CashImage").gameObject.SetActive(false);
            joinButton.transform.Find("AmountText").gameObject.SetActive(false);
        }

        PhotonMultiplayer mp = GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>();
        // Old listeners are removed first, so a second invite replaces the handlers instead of
        // adding to them. The join handler captures this invite's club, room and bet.
        joinButton.GetComponent<Button>().onClick.RemoveAllListeners();
        joinButton.GetComponent<Button>().onClick.AddListener(delegate { mp.JoinFriendlyGame(opponentClubId, roomID, betAmount); inviteToast.SetActive(false); });
        cancelButton.GetComponent<Button>().onClick.RemoveAllListeners();
        cancelButton.GetComponent<Button>().onClick.AddListener(delegate { RejectDirectFriendlyGame(); inviteToast.SetActive(false); });

    }

    private void RejectDirectFriendlyGame()
    {
        PhotonMultiplayer mp = GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>();
        // With no stored requester (0 or less), nothing is sent.
        if (friendlyRequesterCid > 0)
        {
            // Each rejection adds a new AjaxRequest component to this GameObject to make the post.
            AjaxRequest ajaxRequest = gameObject.AddComponent<AjaxRequest>();
            Dictionary<string, string> ajaxPayload = new Dictionary<string, string>();
            ajaxPayload.Add("postaction", "rejectDirectFriendly");
            ajaxPayload.Add("requesterCid", friendlyRequesterCid.ToString());
            ajaxRequest.Post(ajaxPayload, CancelDirectFriendlyGameCallback);
        }
    }

    /// <summary>
    /// The server's reply to a rejection is not inspected.
    /// </summary>
    private void CancelDirectFriendlyGameCallback(UnityWebRequest response)
    {
    }

    /// <summary>
    /// Reads customerID, gamePoints, betAmount, clubName, roomID and clubID from the JSON payload
    /// and shows the invite toast with them.
    /// </summary>
    public void DirectFriendlyHandler(string data)
    {
        ClubData clubData = JsonUtility.FromJson<ClubData>(data);

        var jsonNode = JSON.Parse(data);
        int customerId = jsonNode["customerID"].AsInt;

        int gamepoints = jsonNode["gamePoints"].AsInt;
        int betamount = jsonNode["betAmount"].AsInt;
        string clubname = jsonNode["clubName"];
        string roomID = jsonNode["roomID"];
        int oppClubId = jsonNode["clubID"].AsInt;
        ShowFriendlyInviteToast(String.Empty, clubname, gamepoints, betamount, roomID, oppClubId, customerId);

    }

    /// <summary>
    /// Hides the full invite toast when the requester withdraws; the small toast is left as it is.
    /// </summary>
    public void CancelDirectFriendlyHandler(string data)
    {
        var jsonNode = JSON.Parse(data);
        int requesterCid = jsonNode["requesterCid"].AsInt;

        GameObject inviteToast = GameObject.Find("GeneralCanvas").transform.Find("PopDownInvite").gameObject;
        if (inviteToast != null)
        {
            inviteToast.SetActive(false);
        }
    }

    /// <summary>
    /// When an object named FriendlyModal(Clone) exists, it closes a modal through ModalController
    /// and tells the player the request was declined; otherwise it does nothing.
    /// </summary>
    public void RejectDirectFriendlyHandler(string data)
    {
        var jsonNode = JSON.Parse(data);
        int requestedCid = jsonNode["requestedCid"].AsInt;

        GameObject friendlyModal = GameObject.Find("FriendlyModal(Clone)");
        if (friendlyModal != null)
        {
            ModalController.Instance().closeModal();
            ShowToast(Translation.GetText("friendly-rejected"), false);
        }
    }

    /// <summary>
    /// Asks the server to send a direct friendly invite to requestedId, with the room name the
    /// opponent should join and the bet amount.
    /// </summary>
    public void SendDirectFriendlyRequest(string roomName, string message, int betAmount, int requestedId)
    {
        AjaxRequest ajaxRequest = gameObject.AddComponent<AjaxRequest>();
        Dictionary<string, string> ajaxPayload = new Dictionary<string, string>();
        ajaxPayload.Add("postaction", "directFriendly");
        ajaxPayload.Add("requestedCid", requestedId.ToString());
        ajaxPayload.Add("betAmount", betAmount.ToString());
        ajaxPayload.Add("roomID", roomName);
        ajaxRequest.Post(ajaxPayload, SendDirectFriendlyRequestCallback);
    }

    private void SendDirectFriendlyRequestCallback(UnityWebRequest response)
    {
    }

    /// <summary>
    /// Returns the sprite at index numStars from the NodeStars resources, which are loaded on first
    /// use and kept in nodeStarSprites. A count at or past the number of loaded sprites logs an
    /// error and returns null. Only that upper bound is checked, so numStars must not be negative.
    /// </summary>
    public Sprite GetStarImage(int numStars)
    {
        if (nodeStarSprites == null)
        {
            nodeStarSprites = Resources.LoadAll<Sprite>("NodeStars");
        }

        if (numStars < nodeStarSprites.Length)
        {
            return nodeStarSprites[numStars];
        }
        else
        {
            Debug.LogError("Tried to load an image with more stars than possible, stars: " + numStars);
            return null;
        }
    }
}
