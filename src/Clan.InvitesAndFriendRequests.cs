/*
 * Loads Facebook profile pictures into UI Images and sends the clan and friend commands over the
 * socket. A picture is looked up in three tiers, each keyed differently: the static sprite
 * dictionary by url, then a PNG named imageName under facebookImgDir, then a Graph API request.
 * The API callback sets the sprite and, when caching, fills both the dictionary and the file, so
 * later calls are answered by an earlier tier. Every command method builds a string dictionary
 * whose "postaction" entry names the command and passes it to socket.SendCommandToSocket without
 * waiting for a reply.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using Facebook.Unity;
using System.IO;

public partial class Clan : MonoBehaviour
{
	public static Clan instance = null;
	public static bool inAClan = false;

	private enum ClanMessageType {
		GeneralMessage,
		JoinMessage,
		LeaveMessage,
		DonationMessage,
		FriendlyMatchCompleteMessage,
		FriendlyRequestedMessage,
		SharedMatchMessage,
		FriendlyStartedMessage,
		PromoteMessage,
		DemoteMessage,
		KickMessage
	};

	public static Dictionary <string,string> facebookImageUrl = new Dictionary<string,string>();
	public static Dictionary <string,Sprite> facebookImageSprites = new Dictionary<string,Sprite>();
	public static bool onMessageScreen = true;

	public void GetFacebookImage(string url,string facebookID,string imageName,Image img)
	{
		Util.DebugLog("Get Facebook image for facebookID:"+facebookID);
		// The in-memory hit is the only path that tolerates a null img; the disk and API paths
		// assign to it directly.
		if (facebookImageSprites.ContainsKey(url)){
			Util.DebugLog("Getting Facebook image from memory for facebookID:"+facebookID);
			Sprite mySprite = facebookImageSprites[url];
			if (img != null){
				img.sprite  = mySprite;
			}
		} else {
			string filePath = Path.Combine(facebookImgDir, imageName);
			if (File.Exists(filePath) ){
				//load the image from the local device
				Util.DebugLog("Getting Facebook image from the device for facebookID:"+facebookID);
				byte[] bytes = System.IO.File.ReadAllBytes(filePath);
				Texture2D masteryThumb = new Texture2D(2, 2, TextureFormat.BGRA32, false); //2 x 2 pixel. Will get resized by LoadImage
				masteryThumb.LoadImage(bytes);
				Sprite newFourthPlaceTileSprite = Sprite.Create(masteryThumb ,new Rect(0.0f,0.0f,masteryThumb.width,masteryThumb.height),new Vector2(0.5f,0.5f) ); 
				img.sprite = newFourthPlaceTileSprite;
				// Keyed by url, not imageName, so the next call with the same url skips the disk
				// read.
				facebookImageSprites[url] = newFourthPlaceTileSprite;
			} else {
				//load the image using an API call
				Util.DebugLog("Getting Facebook image from an API call for facebookID:"+facebookID);
				// Requests a 128x128 square picture; the lambda captures url, imageName and img so
				// the callback can finish the work when the response arrives.
				FB.API("/"+facebookID+"/picture?type=square&height=128&width=128",Facebook.Unity.HttpMethod.GET, (result) => {
					FetchFacebookImageAPICallback(result,url,imageName,img,true);
				});
			}
		}
	}

	public void FetchFacebookImageAPICallback(IGraphResult result,string url,string imageName, Image imageToChange,bool cache) {
     	// A failed download only logs, leaving the Image's current sprite as it was and caching
     	// nothing.
     	if (result.Texture == null) {
         	Debug.Log("Failed to download image");
     	} else {
	 		Texture2D tex = result.Texture;
	 		Sprite newSprite = Sprite.Create(tex ,new Rect(0.0f,0.0f,tex.width,tex.height),new Vector2(0.5f,0.5f) ); 			
	 		imageToChange.sprite = newSprite;

	 		if (cache){
	 			byte[] bytes = tex.EncodeToPNG();
	 			facebookImageSprites[url] = newSprite;

	 			// File.WriteAllBytes does not create missing folders, so the directory is made on
	 			// first save.
	 			if (!Directory.Exists(facebookImgDir)){
			   		Directory.CreateDirectory(facebookImgDir);
				}

				File.WriteAllBytes(Path.Combine(facebookImgDir, imageName)  , bytes);
	 		}
	 	}
     	
    }

	public void InviteClanMember (int clanID,int customerID) {
		Dictionary <string,string> dict = new Dictionary <string,string>();
		dict.Add("postaction","clanInvite");
		dict.Add("clanId",clanID.ToString());
		dict.Add("senderClubName",gm.gameData.clubData.clubName);
		dict.Add("clanName",gm.gameData.clanData.clanName);		
		dict.Add("invitedCustomerID",customerID.ToString());
		// The toast is shown as soon as the command is queued, not after any server confirmation.
		socket.SendCommandToSocket(dict);
		gm.ShowToast(Translation.GetText("string-message-sent"),true);
	}

	public void AcceptClanInvite (int clanID) {
		Dictionary <string,string> dict = new Dictionary <string,string>();
		dict.Add("postaction","acceptClanInvite");
		dict.Add("clanId",clanID.ToString());		
		socket.SendCommandToSocket(dict);
	}

	/// <summary>
	/// Same acceptance as AcceptClanInvite, but the clan is identified by its tag string instead of
	/// its numeric id.
	/// </summary>
	public void AcceptClanInviteUsingTag (string clanTag) {
		Dictionary <string,string> dict = new Dictionary <string,string>();
		dict.Add("postaction","acceptClanTagInvite");
		dict.Add("clanTag",clanTag);		
		socket.SendCommandToSocket(dict);
	}

	public void RejectClanInvite (int clanID) {
		Dictionary <string,string> dict = new Dictionary <string,string>();
		dict.Add("postaction","rejectClanInvite");
		dict.Add("clanId",clanID.ToString());		
		socket.SendCommandToSocket(dict);
	}

	public void addFriend(int customerID, Transform button, Transform buttonHitbox)
	{
		// Both the button and its hitbox are hidden before sending, so the same control cannot
		// send a second request.
		button.gameObject.SetActive(false);
		buttonHitbox.gameObject.SetActive(false);

		Dictionary <string,string> dict = new Dictionary <string,string>();
		dict.Add("postaction","friendRequest");
		dict.Add("invitedCustomerID",customerID.ToString());		
		socket.SendCommandToSocket(dict);
		gm.ShowToast(Translation.GetText("friend-request-sent"),true);
	}

	public void removeFriend(int customerID, Transform button, Transform buttonHitbox)
	{
		List<FriendData> newfriendsList = new List<FriendData>(gm.gameData.friendsList);
		// RemoveAll drops every entry with that CustomerID, duplicates included; the local array
		// is replaced before the server is told, so the UI updates immediately.
		newfriendsList.RemoveAll(c => c.CustomerID == customerID);
		gm.gameData.friendsList = newfriendsList.ToArray();
		ModalController.Instance().closeAllModals();
		button.gameObject.SetActive(false);
		buttonHitbox.gameObject.SetActive(false);

		Dictionary <string,string> dict = new Dictionary <string,string>();
		dict.Add("postaction","friendRemoval");
		dict.Add("invitedCustomerID",customerID.ToString());		
		socket.SendCommandToSocket(dict);
	}

	public void acceptFriendRequest(int customerID)
	{

		Dictionary <string,string> dict = new Dictionary <string,string>();
		dict.Add("postaction","acceptFriendRequest");
		// The other customer's id travels under the same invitedCustomerID key that the other
		// friend commands use.
		dict.Add("invitedCustomerID",customerID.ToString());		
		socket.SendCommandToSocket(dict);
	}

	public void rejectFriendRequest(int customerID)
	{

		Dictionary <string,string> dict = new Dictionary <string,string>();
		dict.Add("postaction","rejectFriendRequest");
		dict.Add("invitedCustomerID",customerID.ToString());		
		socket.SendCommandToSocket(dict);
	}
}
