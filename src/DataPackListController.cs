/*
 * Fetches a list of data packs from the server, shows it six rows per page in a modal, and lets
 * the player select, vote on, create or edit a pack. Start finds the GameManager and calls
 * GetDatapackList, which either posts a getDataPackList request or draws the cached text in
 * dataPackList right away. The request's callback stores the raw JSON and calls
 * ShowDatapackListPanel, which wires the vote, current-pack and paging buttons, sets page 1 and
 * calls DrawPage; DrawPage works out the page count and DrawDatapackList rebuilds the rows. A
 * row's select button posts setDataPack, and getDatapackPlayersCallback pushes the new pack into
 * the GameManager and refreshes names and images on the spawned cards.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using SimpleJSON;

public class DataPackListController : MonoBehaviour
{
	/// <summary>
	/// One-based page index; set to 1 in ShowDatapackListPanel and kept between 1 and the page
	/// count by ChangePage.
	/// </summary>
	private int currentPage;
    /// <summary>
    /// Used both for the page count and for each page's row range, so 14 packs give 3 pages and the
    /// last page holds 2 rows.
    /// </summary>
    private const int DATAPACKS_PER_PAGE = 6;
    /// <summary>
    /// Found under BottomPanel only in ShowDatapackListPanel, so DrawPage and ChangePage need that
    /// method to have run first.
    /// </summary>
    private GameObject nextPageObj, previousPageObj;
    private Text currentPageText;
    private GameObject rowPanel;
    private GameManager gm;

    public GameObject rowPrefab;
    /// <summary>
    /// Only a null value makes GetDatapackData send a request.
    /// </summary>
    public string dataPackData;
    /// <summary>
    /// Raw JSON text from the server; null or empty makes GetDatapackList request it, anything else
    /// is drawn as it stands.
    /// </summary>
    public string dataPackList;
	/// <summary>
	/// -1 means the list response gave no parseable own pack ID; otherwise it is compared with the
	/// current pack and with each row's ID.
	/// </summary>
	public int dataPackOwnID = -1;

	/// <summary>
	/// Assigned in GetDatapackList only when DPEECancelBtn is in the scene; shown by openBuyPanel
	/// and hidden by cancelDataPackEditPayment.
	/// </summary>
	private GameObject dataPackPaidEditPanel;

    private void Start ()
    {
		// gm stays null when no GameManager is found, and this method, the draw methods and the
		// callbacks read it.
		GameObject gmObj = GameObject.Find ("GameManager");
		
		print (gameObject.name);
		
        if (gmObj)
        {
            gm = gmObj.GetComponent<GameManager>();
		}
        GetDatapackList();
		
        // Puts the panel back at its parent's anchor.
        gameObject.GetComponent<RectTransform>().anchoredPosition = (new Vector3(0,0,0));
		
		// The title belongs to a separate modal, reached by its instantiated clone name and the
		// TopPanel/ModalTopPanel/TitleText path.
		GameObject ModalCanvas = GameObject.Find("DatapackSelectModal3(Clone)");
		Transform TopPanel = ModalCanvas.transform.Find("TopPanel").Find("ModalTopPanel").Find("TitleText");
		GameObject TitleObject=TopPanel.gameObject;
		Text modalTitle=TitleObject.GetComponent<Text>();
		modalTitle.text = Translation.GetText("n-dp7");
		
		
		
		// Once a pack is set or has been changed, the current-pack button shows the edit label.
		if (gm.gameData.dataPackID != 0 || gm.gameData.dataPackChanged != 0) 
		{
			GameObject curPackBtn = GameObject.Find ("DPCurPackBtn");
			GameObject curPackBtnText = curPackBtn.transform.Find("Text").gameObject;
			Text curPackTxt = curPackBtnText.GetComponent<Text>();
			curPackTxt.text = Translation.GetText("dp-edit");
			
		}
		
    }
    
    private void Update()
    {
         
    }

	/// <summary>
	/// Sends the list request only when nothing is cached; the callback draws later, while the
	/// cached path draws at once.
	/// </summary>
	private void GetDatapackList ()
	{

        if (dataPackList == null || dataPackList == string.Empty)
        {

            // Each request adds a new AjaxRequest component to this object.
            AjaxRequest ajaxReq = gameObject.AddComponent<AjaxRequest>();

            Dictionary<string, string> ajaxData = new Dictionary<string, string>();
            ajaxData.Add("postaction", "getDataPackList");

			// The loading panel shown here is hidden again in GetDatapackDataListCallback once the
			// list has been drawn.
			Transform bottomPanel = transform.Find ("BottomPanel");
			if (bottomPanel) 
			{
				Transform loadingPanel = bottomPanel.Find ("LoadingPanel");
				if (loadingPanel) 
				{
					loadingPanel.gameObject.SetActive (true);
				}
			}
			

			// The paid-edit buttons are wired only when this cancel button exists. GameObject.Find
			// skips inactive objects, so the panel is found and stored before it is hidden.
			GameObject DPEECancelBtn=GameObject.Find("DPEECancelBtn");
			if (DPEECancelBtn != null) 
			{
				Button btnCancel=DPEECancelBtn.GetComponent<Button> ();

				btnCancel.onClick.AddListener(() => 
					{
						this.cancelDataPackEditPayment();
					});
				
				
				Text btnCancelText=DPEECancelBtn.transform.Find("Text").GetComponent<Text>();
				btnCancelText.text=Translation.GetText("dp-canc");
				
				
				GameObject DPEEConfBtn=GameObject.Find("DPEEConfBtn");
				Button btnBuy=DPEEConfBtn.GetComponent<Button> ();
				
				btnBuy.onClick.AddListener(() => 
				                           {
					this.confDataPackEditPayment();
				});
				
				Text btnConfirmText=DPEEConfBtn.transform.Find("Text").GetComponent<Text>();
				btnConfirmText.text=Translation.GetText("dp-conf");
				
				
				GameObject DPPEDesc=GameObject.Find("DPPEDesc");
				Text btnConfirmTitleText=DPPEDesc.GetComponent<Text>();
				
				btnConfirmTitleText.text=Translation.GetText("dp-create-t");

				dataPackPaidEditPanel = GameObject.Find("DataPackPaidEditPanel");
				dataPackPaidEditPanel.SetActive(false);
			}

			ajaxReq.Post(ajaxData, new AjaxRequestWWWCallback(GetDatapackDataListCallback));

        }
        else
        {
            ShowDatapackListPanel();
        }
	}

	/// <summary>
	/// Hides the paid-edit panel and turns the list panel back on; Transform.Find also finds
	/// inactive children, which matters because openBuyPanel turned that panel off.
	/// </summary>
	public void cancelDataPackEditPayment()
	{
		dataPackPaidEditPanel = GameObject.Find("DataPackPaidEditPanel");
		dataPackPaidEditPanel.SetActive(false);
		GameObject ModalCanvas = GameObject.Find ("ModalContents");
		Transform DatapackListModal = ModalCanvas.transform.Find("DataPackPanel(Clone)");
		DatapackListModal.gameObject.SetActive(true);
	}

	/// <summary>
	/// Passes 100 to GameManager.buyDataPackSlot after logging.
	/// </summary>
	public void confDataPackEditPayment()
	{
		Debug.Log("Buying data pack edit.");
		string notEnoughCredits = Translation.GetText("not-enough-credits");
		string youreOutOfCredits = Translation.GetText("youre-out-of-credits-message");
		string goToShop = Translation.GetText("go-to-shop");
		gm.buyDataPackSlot(100);
	}

	/// <summary>
	/// Requests the pack with the fixed ID "1" when dataPackData is null; otherwise goes straight
	/// to ShowDatapackPanel.
	/// </summary>
	private void GetDatapackData ()
	{

		if (dataPackData == null)
		{

			AjaxRequest ajaxReq = gameObject.AddComponent<AjaxRequest>();

			Dictionary<string, string> ajaxData = new Dictionary<string, string>();
			ajaxData.Add("postaction", "getDataPack");
			ajaxData.Add("dataPackID", "1");

			ajaxReq.Post(ajaxData, new AjaxRequestWWWCallback(GetDatapackDataCallback));

		}
		else
		{
			ShowDatapackPanel();
		}
	}

	/// <summary>
	/// After storing the text, the rating controls are refreshed from the vote and rating cached in
	/// GameManager.gameData.
	/// </summary>
	private void GetDatapackDataCallback (UnityEngine.Networking.UnityWebRequest response) 
	{
		dataPackData = response.downloadHandler.text;

		ShowDatapackPanel ();

		doRatingUI (gm.gameData.dataPackVote, gm.gameData.dataPackRating);
	}
    
    /// <summary>
    /// Draws the list first, then hides the loading panel, then colours the vote buttons from the
    /// cached vote.
    /// </summary>
    private void GetDatapackDataListCallback(UnityEngine.Networking.UnityWebRequest response)
    {
        dataPackList = response.downloadHandler.text;

        ShowDatapackListPanel();

		Transform bottomPanel = transform.Find ("BottomPanel");
		if (bottomPanel) 
		{
			Transform loadingPanel = bottomPanel.Find ("LoadingPanel");
			if (loadingPanel) 
			{
				loadingPanel.gameObject.SetActive (false);
			}
		}
		doRatingUI(gm.gameData.dataPackVote, gm.gameData.dataPackRating);
    }

	private void DrawDatapackScreen ()
	{
		GetDatapackData ();
	}

	// Click for Datpack Panel
	private void ShowDatapackPanelClick ()
	{
		ShowDatapackPanel ();
    }

	private void ShowDatapackPanel ()
	{}

    /// <summary>
    /// Before posting, this disables the modal camera, shows the loading screen and sets
    /// dataPackChanged to 1; ID is the DataPackID string taken from the row.
    /// </summary>
    public void selectDataPack(string ID)
    {
        AjaxRequest ajaxReq = gameObject.AddComponent<AjaxRequest>();

        Dictionary<string, string> ajaxData = new Dictionary<string, string>();
        ajaxData.Add("postaction", "setDataPack");
        ajaxData.Add("dataPackID", ID);
		ModalController.Instance().SetActiveCurrentModalCamera(false);
		GameObject gmObj = GameObject.Find ("GameManager");
		GameManager.instance.DrawLoadingActionScreen();
		GameManager.instance.gameData.dataPackChanged = 1;
		ajaxReq.Post(ajaxData, new AjaxRequestWWWCallback(getDatapackPlayersCallback));
    }



	/// <summary>
	/// Handles the setDataPack response: stores the new pack in the GameManager, closes the modals,
	/// renames every spawned and tagged card, then removes the loading screen and shows a toast.
	/// </summary>
	public void getDatapackPlayersCallback (UnityEngine.Networking.UnityWebRequest response) 
    {
        dataPackList = response.downloadHandler.text;

		var N = JSON.Parse (dataPackList);
		var Pack_Info = N["pack"];

        // JsonUtility fills the DPDataDownload fields whose names match top-level keys in the
        // response.
        DPDataDownload data = JsonUtility.FromJson<DPDataDownload>(dataPackList);
        Dictionary<int, DataPackData> dic = new Dictionary<int, DataPackData>();

		GameObject gmObject = GameObject.Find ("GameManager");
		GameManager gameManager = null;
		if (gmObject != null) {
			gameManager = gmObject.GetComponent<GameManager>();
		}
		gameManager.setPlayerDataPack (data.pack,data.dataPackID,data.Name,data.dataPackVote,data.dataPackRating,data.dataPackChanged, data.numPackEditSlots);

		// The selection confirmation modal is found by its clone name and destroyed before all
		// modals are closed.
		var Confirmation_ModalCanvas = GameObject.Find("DatapackSelectModal(Clone)"); 
		Destroy(Confirmation_ModalCanvas);

		// Close Modals
		ModalController.Instance().closeAllModals();

		// Update Player Cards
		GameObject[] players = GameObject.FindGameObjectsWithTag("CardTemplate");
			
		List<GameObject> mCardList = gameManager.spawnedPlayerCards;
		// Update Miscase Cards.
		for (int i=0; i<mCardList.Count; i++) 
		{
			GameObject main_players = mCardList [i];
			// Inactive cards are turned on for the update because GetComponentInChildren skips
			// inactive objects by default; restore_active records that the card must be turned off
			// again afterwards.
			bool restore_active = true;
			if(! main_players.activeInHierarchy)
			{
				main_players.SetActive(true);
				restore_active = false;
			}
			PlayerCard x = main_players.GetComponentInChildren<PlayerCard>();
			int playerCardID = x.PlayerData.playerDataID;
			
			// Get The Name Property and Update The Text.
			Transform nameTr = x.transform.Find("CardTemplate-Name");
			GameObject nameObj=nameTr.gameObject;
			Text nameTx = nameObj.GetComponent<Text>();
			// The displayed name comes from GameManager for the card's playerDataID, with
			// string.Empty as the second argument.
			nameTx.text = gameManager.getPlayerName(playerCardID,string.Empty);
			if(! restore_active)
			{
				main_players.SetActive(false);
			}
		}

		// Repeats the rename for the spawned tactics cards.
		mCardList = gameManager.spawnedTacticsCards;
		// Update Miscase Cards.
		for (int i=0; i<mCardList.Count; i++) 
		{
			GameObject tactics_players = mCardList [i];
			bool restore_active = true;
			if(! tactics_players.activeInHierarchy)
			{
				tactics_players.SetActive(true);
				restore_active = false;
			}
			PlayerCard x = tactics_players.GetComponentInChildren<PlayerCard>();
			int playerCardID = x.PlayerData.playerDataID;
			
			// Get The Name Property and Update The Text.
			Transform nameTr = x.transform.Find("CardTemplate-Name");
			GameObject nameObj=nameTr.gameObject;
			Text nameTx = nameObj.GetComponent<Text>();
			nameTx.text = gameManager.getPlayerName(playerCardID,string.Empty);
			if(! restore_active)
			{
				tactics_players.SetActive(false);
			}
		}

		// Tagged cards get the same rename and also have their image reloaded.
		foreach (GameObject player_Card in players) 
		{
			bool restore_active = true;
			if(! player_Card.activeInHierarchy)
			{
				player_Card.SetActive(true);
				restore_active = false;
			}
			PlayerCard x = player_Card.GetComponentInChildren<PlayerCard>();
			int playerCardID = x.PlayerData.playerDataID;
			
			// Get The Name Property and Update The Text.
			Transform nameTr = x.transform.Find("CardTemplate-Name");
			GameObject nameObj=nameTr.gameObject;
			Text nameTx = nameObj.GetComponent<Text>();
			nameTx.text = gameManager.getPlayerName(playerCardID,string.Empty);
			if(! restore_active)
			{
				player_Card.SetActive(false);
			}
			
			// Get The Image Property and Update It
			Transform imageTrn = x.transform.Find("CardTemplate-Image");
			if (imageTrn == null)
				imageTrn = x.transform.Find("ImageHolder").Find("CardTemplate-Image");

			GameObject imageObj=imageTrn.gameObject;
			gameManager.getPlayerImage(playerCardID, imageObj, true,false);
		}

		// The list modal is destroyed by its clone name only after all cards are updated.
		GameObject DataPackList_ModalCanvas = GameObject.Find("DataPackModal(Clone)"); 
		Destroy(DataPackList_ModalCanvas);
		
		gameManager.RemoveLoadingActionScreen();
		gameManager.ShowToast(Translation.GetText("m-dpl"),false);
	}

	/// <summary>
	/// Shows the stored paid-edit panel and hides the list panel, found by its path under
	/// ModalContents.
	/// </summary>
	public void openBuyPanel()
	{
		dataPackPaidEditPanel.SetActive(true);
		GameObject DataPackListPanel = GameObject.Find("ModalContents/DataPackPanel(Clone)");
		DataPackListPanel.SetActive(false);
	}

	public void openEditPanel()
	{
		ModalController.Instance().showDataPackEdit();
	}

    /// <summary>
    /// The page count rounds up with at least 1: 0 packs give 1 page, 6 give 1, 7 give (7+5)/6 = 2.
    /// Next is hidden on the last page and Previous on the first page.
    /// </summary>
    public void DrawPage()
	{
		var N = JSON.Parse (dataPackList);
		var dataPacks = N["packList"];
		
        int totalPages = Mathf.Max(1, (dataPacks.Count + DATAPACKS_PER_PAGE - 1) / DATAPACKS_PER_PAGE);
		currentPageText.text = currentPage + "/" + totalPages; 

		if (currentPage == totalPages) {
			nextPageObj.SetActive(false);
		} else {
			nextPageObj.SetActive(true);
		}

		if (currentPage == 1) {
			previousPageObj.SetActive(false);
		} else {
			previousPageObj.SetActive(true);
		}
		
        DrawDatapackList(currentPage);
	}

	/// <summary>
	/// Moves one page forward or back without passing either end, then redraws.
	/// </summary>
	public void ChangePage(bool nextPage)
	{
		var N = JSON.Parse (dataPackList);
		var dataPacks = N["packList"];
		
		int totalPages = Mathf.Max(1, (dataPacks.Count + DATAPACKS_PER_PAGE - 1) / DATAPACKS_PER_PAGE);
		       
        if (nextPage)
        {
            if (currentPage < totalPages)
            {
                currentPage += 1;
            }
        }
        else
        {
             if (currentPage > 1)
            currentPage -= 1;
        }
		
		DrawPage();
	}

    // Show The dataPackListPanel
    private void ShowDatapackListPanel ()
    {
		// Does nothing when no GameManager exists; the local gm here hides the field of the same
		// name.
		GameObject gmObj = GameObject.Find("GameManager");
		if (gmObj != null) {

			GameManager gm = gmObj.GetComponent<GameManager>();

			Transform bottomPanel = gameObject.transform.Find("BottomPanel");
			Transform panelScroll = bottomPanel.Find("PlayersScrollView");
			
			// The like button is fetched only when the dislike button exists; votePack gets 0 for
			// dislike and 1 for like.
			GameObject packDislikeBtn = GameObject.Find("PackDislike");
			if (packDislikeBtn != null) {
				Button voteBtn = packDislikeBtn.GetComponent<Button>();
				voteBtn.onClick.AddListener(() =>
											{this.votePack (0);});
				GameObject packLikeBtn = GameObject.Find("PackLike");
				Button voteLikeBtn = packLikeBtn.GetComponent<Button>();
				voteLikeBtn.onClick.AddListener(() =>
				                                {this.votePack (1);});
			}
			int opt = 0;
			
			GameObject curPackText = GameObject.Find("DPCurPackText");
			// Reset before parsing so a missing or non-numeric dataPackOwnID leaves -1.
			dataPackOwnID = -1; 
			if (dataPackList != null) 
			{
				var N = JSON.Parse (dataPackList);
				var Pack_Current= N["dataPackOwnID"];
				int result = 0;
				if(int.TryParse(Pack_Current, out result))this.dataPackOwnID = int.Parse(Pack_Current); 
			}

			// Below club level 8 the current-pack button only shows a toast. From level 8 on it
			// opens the edit panel when the own pack is the current one, is relabelled "create"
			// when no own pack is known, and is hidden otherwise.
			if (gm.gameData.clubData.level < 8) {
				GameObject curPackBtn = GameObject.Find ("DPCurPackBtn");
				Button curPackButton = curPackBtn.GetComponent<Button> ();
				curPackButton.onClick.AddListener (() 
					=> {
					gm.ShowToast(Translation.GetText("dp-manager-level-req"), false);
				} );
			} else {
				if (dataPackOwnID == gm.gameData.dataPackID) {
					GameObject curPackBtn = GameObject.Find ("DPCurPackBtn");
					Button curPackButton = curPackBtn.GetComponent<Button> ();
					curPackButton.onClick.AddListener (() 
						=> {
						this.openEditPanel ();
					});
				} else if (gm.gameData.clubData.level >= 8 && dataPackOwnID == -1) {
					GameObject curPackBtn = GameObject.Find ("DPCurPackBtn");
					Text curPackBtnText = curPackBtn.GetComponentInChildren<Text>();
					curPackBtnText.text = Translation.GetText("create");
					Button curPackButton = curPackBtn.GetComponent<Button>();
					curPackButton.onClick.AddListener(() =>
					                                  {this.openEditPanel ();});
				} else {
					GameObject curPackBtn = GameObject.Find ("DPCurPackBtn");
					curPackBtn.SetActive (false);
				}
			}

			GameObject panelObject = panelScroll.gameObject;
			// Half the scroll view height is passed with 14 to GetModalContents; DrawDatapackList
			// makes the same call.
			float currentDistanceFromMid = panelObject.GetComponent<RectTransform>().sizeDelta.y / 2;

			GameObject scrollContents = GameObject.Find("ModalCanvas").transform.Find("ModalContents")
				.GetComponent<ModalContentsManager>().GetModalContents(14, currentDistanceFromMid);

			StartCoroutine (ModalController.Instance().SetupModalScrollArea (scrollContents, panelObject, 14));

			// Page 1 and the paging controls must be set before DrawPage, which reads them.
			currentPage = 1;
			nextPageObj = bottomPanel.Find("NextPage").gameObject;
			previousPageObj = bottomPanel.Find("PreviousPage").gameObject;
			currentPageText = bottomPanel.Find("CurrentPageText").GetComponent<Text>();

			nextPageObj.GetComponent<Button> ().onClick.AddListener (() =>
			                                                         { ChangePage (true); });

			previousPageObj.GetComponent<Button> ().onClick.AddListener (() =>
			                                                             { ChangePage (false); });

			DrawPage();
		}
	}


	/// <summary>
	/// Rebuilds the rows for the page held in currentPage and updates the current-pack label when
	/// that pack is on this page.
	/// </summary>
	private void DrawDatapackList (int pageNumber)
	{
		if (dataPackList != null) 
		{
			string curPackName = string.Empty;
			int curPackID = gm.gameData.dataPackID;

			Transform bottomPanel = gameObject.transform.Find("BottomPanel");
			Transform panelScroll = bottomPanel.Find("PlayersScrollView");
			Transform panelWork = panelScroll.Find("PlayersPanel");

			GameObject panelObject = panelScroll.gameObject;
			float currentDistanceFromMid = panelObject.GetComponent<RectTransform>().sizeDelta.y / 2;
            
			GameObject scrollContents = GameObject.Find("ModalCanvas").transform.Find("ModalContents")
				.GetComponent<ModalContentsManager>().GetModalContents(14, currentDistanceFromMid);

			var N=JSON.Parse(dataPackList);
			var P = N["packList"];

			// Page 3 gives rowStart 12 and rowEnd 18, which 14 packs cut down to 14, so rows 12
			// and 13 are drawn.
			int rowStart = ((currentPage-1) * DATAPACKS_PER_PAGE);

			//***Clear rows.
			foreach (Transform t in panelWork)
			{
				Destroy(t.gameObject);
			}
	
			int rowEnd = rowStart + DATAPACKS_PER_PAGE;
			if (rowEnd > P.Count) rowEnd = P.Count;
			// Only 6 packs per Page.
			for (int i = rowStart; i < rowEnd; i++)
			{
				var pdata = P[i];
				string dpName=(string)pdata["Name"];
				string ratingText=(string)pdata["Rating"];
				// DataPackID is later read with int.Parse, which throws on a non-numeric value.
				string dpID=(string)pdata["DataPackID"];

				GameObject rowObj = Instantiate(rowPrefab, panelWork);
                GameObject rowPanelObj = rowObj.transform.Find("RowPanel").gameObject;
				GameObject dpName_blob=rowPanelObj.transform.Find("NameText").gameObject;
                GameObject dpRating_blob = rowPanelObj.transform.Find("LevelPanel").Find("LevelText").gameObject;
                
                GameObject select_blob=rowPanelObj.transform.Find("SelectButton").Find("Text").gameObject;
				select_blob.GetComponent<Text>().text =Translation.GetText("select");
                Text dp_name_text=dpName_blob.GetComponentInChildren<Text>();
                Text rating_text=dpRating_blob.GetComponentInChildren<Text>(); 
				// The player's own pack gets a translated suffix after its name.
				if(dataPackOwnID == int.Parse(dpID))
				{
					dpName+=" ("+Translation.GetText("j-ye")+")";
				}
                dp_name_text.text=dpName;
				rating_text.text = ratingText;
                Button select_button=rowObj.GetComponent<Button>();
                // dpID is declared inside the loop, so each row's listener keeps its own pack ID.
                select_button.onClick.AddListener(() =>
                    { selectDataPack(dpID); });
				// When this row is the current pack, DPCurPackText shows its name, including any
				// own-pack suffix.
				if (int.Parse(dpID) == curPackID) 
				{
					curPackName=dpName;
					GameObject curPackText = GameObject.Find("DPCurPackText");
					string curPackTextStr=Translation.GetText("j-cp")+": "+curPackName;
					curPackText.GetComponent<Text>().text= curPackTextStr;
				}
			}		
		}
     }

	/// <summary>
	/// Sends the vote only when it differs from gameData.dataPackVote, so repeating the same vote
	/// posts nothing; the AjaxRequest component is added either way.
	/// </summary>
	public void votePack(int like)
	{
		AjaxRequest ajaxReq = gameObject.AddComponent<AjaxRequest>();
		
		Dictionary<string, string> ajaxData = new Dictionary<string, string>();
        ajaxData.Add("postaction", "voteDataPack");
        ajaxData.Add("vote", like.ToString());

		int dpId=0;
		GameObject gmObj = GameObject.Find ("GameManager");
		if (gmObj) {
			GameManager gm=gmObj.GetComponent<GameManager>();
			if(gm)
			{
				dpId=gm.gameData.dataPackID;
				if(gm.gameData.dataPackVote !=like)
				{
					ajaxData.Add("dataPackID", dpId.ToString());
					ajaxReq.Post(ajaxData, new AjaxRequestWWWCallback(voteDatapackCallback));
				}


			}
		}
	}	
	public void voteDatapackCallback (UnityEngine.Networking.UnityWebRequest response) 
	{
		// The vote response is parsed on its own, so the cached list string keeps the pack list.
		string voteData = response.downloadHandler.text;
		// The stored rating and vote are updated from the response before the buttons and rating
		// text are redrawn.
		DPDataDownload data=JsonUtility.FromJson<DPDataDownload>(voteData);
		gm.gameData.dataPackRating=data.dataPackRating;
		gm.gameData.dataPackVote=data.dataPackVote;
		int votes=data.dataPackNumVotes;
		doRatingUI(data.dataPackVote,data.dataPackRating);

	}
	/// <summary>
	/// Vote 1 turns like green and dislike grey, 0 turns dislike red and like grey, -1 turns both
	/// grey, and any other value leaves the colours as they were. The rating text is updated
	/// whenever PackRating exists.
	/// </summary>
	public void doRatingUI(int vote, int rating)
	{
		GameObject packLikeBtn = GameObject.Find("PackLike");
		GameObject packDislikeBtn = GameObject.Find("PackDislike");
		if (packLikeBtn != null && packDislikeBtn != null) {
			
			SpriteRenderer iconLikeRend = packLikeBtn.GetComponent<SpriteRenderer>();
			SpriteRenderer iconDisikeRend = packDislikeBtn.GetComponent<SpriteRenderer>();
			
			if(vote == 1) {
				iconLikeRend.color = new Color(0,0.8f,0);
				iconDisikeRend.color = new Color(0.7f,0.7f,0.7f);
			} else if (vote == 0) {
				iconLikeRend.color = new Color(0.7f,0.7f,0.7f);
				iconDisikeRend.color = new Color(0.8f,0,0);
			} else if (vote == -1) {
				iconDisikeRend.color = new Color(0.7f,0.7f,0.7f);
				iconLikeRend.color = new Color(0.7f,0.7f,0.7f);
			}
			
		}
			
		GameObject objRating = GameObject.Find ("PackRating");
		if (objRating != null) {
			
			
			Text ratingText=objRating.GetComponent<Text>();
			ratingText.text=rating.ToString();

		}

	}




}
