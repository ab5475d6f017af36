/*
 * Builds the seven-day daily login reward strip inside a modal and handles claiming it.
 * DrawDailyLoginContent reads the GameManager's login count and claimed-today flag to mark past,
 * current and future days. Clicking the current unclaimed day calls CollectDailyLogin, which shows
 * the pack opening and posts a claim request. Its callback advances the counters, or redraws the
 * strip if the claim fails.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Collections.Generic;

public class DailyLogin
{
	GameObject modal;
	bool dailyLoginClaimed = false;

	int dailyLoginDay = 1;

	#region constructir and main methods

	public DailyLogin(GameObject modal)
	{
		this.modal = modal;
	}
	#endregion

	/// <summary>
	/// Starts the pack opening animation before the server answers, then posts the claim; the
	/// result arrives in CollectDailyLoginCallback.
	/// </summary>
	public void CollectDailyLogin(int packImageIndex) {
		GameManager gm = GameObject.Find ("GameManager").GetComponent<GameManager> ();
		gm.packReady = false;
		gm.specialOfferOpenPack = false;
		
		gm.packOpening.DrawPackOpeningScreen (packImageIndex, false);
		gm.PlayClip(gm.mac.Pack_Open,true);

		AjaxRequest request = gm.gameObject.AddComponent<AjaxRequest>();
		var postObject  = new Dictionary<string, string>();
		postObject.Add("postaction", "claimDailyLoginPack");
		request.Post(postObject,this.CollectDailyLoginCallback);
		
    }
    public void CollectDailyLoginCallback(UnityWebRequest response) {
		GameManager gm = GameObject.Find ("GameManager").GetComponent<GameManager> ();
		// gm.gameData.success is checked only after buyPackCallback has handled the response.
		gm.buyPackCallback (response);

        if (gm.gameData.success > 0)
        {
            // Local counters advance to match the claim, so a later redraw shows today as ticked.
            gm.gameData.claimedDailyLoginToday = 1;

            gm.gameData.dailyLoginCount += 1;

            gm.UpdateInfoBlob();
			ModalController.Instance().closeAllModals ();
			// The donations message appears only when no new-players modal was shown and the first
			// donation entry has a positive player ID.
			if (!ModalController.Instance().showNewPlayersModal() && gm.gameData.donationMessageData.dm_PlayerDataID[0] > 0) {
				ModalController.Instance().showDonationsMessage();
			}
        } else {
            //error, reset daily login ui state
            DrawDailyLoginContent();
        }
		
    }

	public void DrawDailyLoginContent() {

		GameManager gm = GameObject.Find ("GameManager").GetComponent<GameManager> ();

		GameObject dailyLoginV = modal.transform.Find("BottomPanel").Find("DailyLoginContent").gameObject;
		GameObject tabsPanel = modal.transform.Find("TabsPanel").gameObject;
		
        dailyLoginV.transform.Find("DailyLoginTitle").GetComponent<Text>().text = Translation.GetText("daily-login-rewards");
		dailyLoginV.transform.Find("DailyLoginInfo").GetComponent<Text>().text = Translation.GetText("daily-login-info");
		Color col = Util.HexToColour("808080FF");
		Color col2 = Util.HexToColour("FFFFFFFF");
		Color col3 = Util.HexToColour("80808080");
		
		int daysTicked = 0;
		// Example: a count of 7 claimed today gives 7, minus 1 below is 6, so day 7 is the active,
		// ticked day; a count of 3 unclaimed gives 3, making day 4 active.
		if (gm.gameData.claimedDailyLoginToday == 1 && gm.gameData.dailyLoginCount % 7 == 0) {
			daysTicked = 7;
		} else {
			daysTicked = gm.gameData.dailyLoginCount % 7;
		}

		// Once today is claimed the count already includes it, so stepping back one keeps today on
		// the active slot rather than among past days.
		if (gm.gameData.claimedDailyLoginToday == 1) {
			daysTicked--;
		}

		for(int i = 0; i < 7; i++)
		{
			string btnName = "Day" + (i+1).ToString();
			GameObject btnObj = dailyLoginV.transform.Find(btnName).gameObject;
			GameObject tickObj = btnObj.transform.Find("Tick").gameObject;
			GameObject activeBorderObj = btnObj.transform.Find("BorderHighlight").gameObject;
			GameObject particleObj = btnObj.transform.Find("ParticleEffect").gameObject;
			GameObject overlayObj = btnObj.transform.Find("OverlayPanel").gameObject;
			btnObj.GetComponent<Button>().onClick.RemoveAllListeners();
			btnObj.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("string-time-Day") + " " + (i+1).ToString();
			// Day 1 previews pack level 13 and day 7 level 19.
			int packLevel = i + 13;
			// packLevel is declared inside the loop, so each lambda captures its own value.
			btnObj.GetComponent<Button>().onClick.AddListener(() => {
           		ModalController.Instance().showPackModal(packLevel, 1, 50, 5, Util.GetArenaLevel(gm.gameData.clubData.gamePoints));
			});

			//default states
			activeBorderObj.SetActive(false);
			particleObj.SetActive(false);
			overlayObj.SetActive(false);
			
			if(i < daysTicked)
			{
				//ticked days
				tickObj.SetActive(true);
				overlayObj.SetActive(true);
				overlayObj.transform.Find("padlock").gameObject.SetActive(false);
			}
			else if(i == daysTicked)
			{
				activeBorderObj.SetActive(true);
				
				//active day
				if(gm.gameData.claimedDailyLoginToday == 0)
				{

					int packImageIndex = 0;
					// Days 1-4 use image 1, days 5-6 image 3 and day 7 image 10; the check below
					// then sets day 2 to 10 as well.
					if (i <= 3) {
						packImageIndex = 1;
					} else if (i <= 5) {
						packImageIndex = 3;
					} else if(i == 6) {
						packImageIndex = 10;
					}

					//make btn work
					if(i == 1){
						packImageIndex = 10;
					}
					tickObj.SetActive(false);
					particleObj.SetActive(true);
					// Replaces the preview listener, so the active unclaimed day claims its reward
					// instead of opening the pack modal.
					btnObj.GetComponent<Button>().onClick.RemoveAllListeners();
					btnObj.GetComponent<Button>().onClick.AddListener(() => {
						CollectDailyLogin(packImageIndex);
					});

					gm.UpdateInfoBlob();
				}
				else
				{
					tickObj.SetActive(true);
					overlayObj.transform.Find("padlock").gameObject.SetActive(false);
				}
			}
			else
			{
				//future days
				btnObj.GetComponent<SpriteRenderer>().color = col3;
				tickObj.SetActive(false);
				overlayObj.SetActive(true);
			}
		}		
	}
}
