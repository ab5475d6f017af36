/*
 * Fills a scrolling list with one row per friend who joined, showing club, clan, level, points and
 * a profile picture fetched over the web, and counts up a cash reward. Init must run first,
 * because it fills the fixed texts and caches the list, the translated join message and the two
 * hidden row templates that AddRow clones. Each AddRow adds 250 to a running reward total and
 * hands the move from the old cash to the server's new cash total to the game manager's animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using SimpleJSON;

public class FacebookFriendModal : MonoBehaviour
{
	string friendJoinedStr;
	
	GameObject facebookFriendList;
	GameObject rowPanelTemplate;
	GameObject rowTextTemplate;
	GameObject totalRewardText;

	IEnumerator animateCashCoroutine;
	/// <summary>
	/// Sum of the rewards for all rows added so far; it carries over between AddRow calls on this
	/// modal.
	/// </summary>
	int totalReward;

    public void Init()
    {
        GameObject bottomPanel = transform.Find("BottomPanel").gameObject;

		string webRequestText = Translation.GetText("facebook-friends-string");
		webRequestText = webRequestText.Replace("{Facebook}", "Facebook");

		bottomPanel.transform.Find ("FacebookPanel/FacebookText").GetComponent<Text> ().text = webRequestText;
		bottomPanel.transform.Find ("LoadingPanel/Text").GetComponent<Text> ().text = Translation.GetText ("loading");

		bottomPanel.transform.Find ("RewardPanel/RewardText").GetComponent<Text> ().text = Translation.GetText ("pack-opening-you-got");

		friendJoinedStr = Translation.GetText ("friend-joined");

		facebookFriendList = bottomPanel.transform.Find ("ScrollView/FacebookFriendList").gameObject;
		rowPanelTemplate = facebookFriendList.transform.Find ("RowPanel").gameObject;
		rowTextTemplate = facebookFriendList.transform.Find ("RowText").gameObject;
		totalRewardText = bottomPanel.transform.Find ("RewardPanel/RewardAmount").gameObject;

		// Reset templates
		rowTextTemplate.GetComponent<Text>().text = string.Empty;
		// The templates stay hidden so that only the clones made in AddRow show in the list.
		rowPanelTemplate.SetActive(false);
		rowTextTemplate.SetActive(false);
    }

	public void AddRow(string jsonDataStr)
	{
		JSONNode jsonData = JSON.Parse (jsonDataStr);
		string clubName = (string)jsonData ["ClubName"];
		string clanName = (string)jsonData ["ClanName"];
		int level = jsonData ["Level"].AsInt;
		int points = jsonData ["ManagerPoints"].AsInt;
		string facebookName = (string)jsonData ["FacebookName"];
		string facebookImageUrl = (string)jsonData ["FacebookImage"];
		int newCashTotal = jsonData ["NewCashTotal"].AsInt;

		// Clones are parented to the list without keeping their world position, so the list lays
		// them out.
		GameObject rowPanel = Instantiate(rowPanelTemplate,  facebookFriendList.transform, false);
		GameObject rowText = Instantiate(rowTextTemplate, facebookFriendList.transform, false);
			
		rowPanel.transform.Find ("NameText").GetComponent<Text> ().text = clubName;
		rowPanel.transform.Find ("ClanText").GetComponent<Text> ().text = clanName;
		rowPanel.transform.Find ("LevelText").GetComponent<Text> ().text = level.ToString ();
		rowPanel.transform.Find ("PointsText").GetComponent<Text> ().text = points.ToString ();
         
        rowText.GetComponent<Text>().text = friendJoinedStr.Replace("{Soccer Manager}", "SM Arena").Replace("{Name}", facebookName);

		GameObject facebookImage = rowPanel.transform.Find ("FacebookImage").gameObject;

		// When the SDK is not ready yet, the image download waits until initialisation finishes.
		if (!Facebook.Unity.FB.IsInitialized)
        {
            Facebook.Unity.FB.Init(delegate { StartCoroutine(FetchFacebookImage(facebookImageUrl, facebookImage)); });
        }
        else
        {
            StartCoroutine(FetchFacebookImage(facebookImageUrl, facebookImage));
        }
        
        rowPanel.SetActive (true);
        rowText.SetActive (true);

		// Update cash
		totalReward += 250;
		totalRewardText.GetComponent<Text> ().text = totalReward.ToString ();

		int currentCash = GameManager.instance.gameData.clubData.cash;
		// When local cash already equals the server total, the start point becomes that total
		// minus all rewards so far. For example, after two rows with 1500 already held locally,
		// the animation runs from 1000 to 1500.
		if (currentCash == newCashTotal)
		{
			currentCash = newCashTotal - totalReward;
		}

		if (newCashTotal >= currentCash)
		{
			// Stops the running animation so that two coroutines never write to the same reward
			// text.
			if (animateCashCoroutine != null)
			{
				StopCoroutine (animateCashCoroutine);
			}

			animateCashCoroutine = GameManager.instance.WaitAndUpdateCash(1f,  currentCash, newCashTotal, totalRewardText);
			StartCoroutine(animateCashCoroutine);

			// Manually update cash without telling the server
			GameManager.instance.gameData.clubData.cash = newCashTotal;		
		}
	}

	/// <summary>
	/// Downloads the picture and, on success, makes a centre-pivoted sprite from the whole texture
	/// for the image's SpriteRenderer. A failure is only logged and leaves the image unchanged.
	/// </summary>
	private IEnumerator FetchFacebookImage(string url, GameObject image) {
		var www = new WWW(url);
		yield return www;

		if (!Util.WebRequestSuccessful(www))
		{
			Debug.Log("Failed to download image");
			yield break;
		}

		Texture2D profilePic = www.texture;
		Sprite profileSprite = Sprite.Create(profilePic, new Rect(0,0,profilePic.width,profilePic.height), new Vector2(0.5f,0.5f));
		image.GetComponent<SpriteRenderer>().sprite = profileSprite;
    }
}
