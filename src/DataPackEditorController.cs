/*
 * Runs a data-pack editor modal in which the player renames a pack and edits each player's names
 * and images. Start finds UI objects by name, wires their buttons, and creates one row per entry
 * in the GameManager's data pack. Each row stores a copy of its entry in a DPERowPanelController,
 * and the parallel lists rows and rpcs share indexes. Saving takes two server round trips:
 * checkPack asks about the name, and only a reply with dataPackID -1 opens the confirm panel,
 * whose button calls savePack to post every row. The save reply goes to
 * getDatapackPlayersCallback, which installs the new pack in the GameManager and refreshes player
 * names and images on cards and on the tactics pitch. Image edits go through editImg,
 * checkImgAction and updateImage, gated by the button states kept in bEnables and bColors.
 */
using SimpleJSON;
using BRITEVEX.Player.PlayerFunctions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
public class DataPackEditorController : MonoBehaviour 
{
	private GameObject list;
	public GameObject row;
	private GameObject editConfirmPanel;
	private GameObject dpeicp;
	private GameObject nameTakenText;
	/// <summary>
	/// Seconds the name-taken text has been shown; checkPackCallback resets it to 0 and Update
	/// advances it while dpenActive is true.
	/// </summary>
	private float dpenActTime=0;
	private bool dpenActive=false;
	/// <summary>
	/// Display limit for the name-taken text: once dpenActTime passes 5 seconds, Update hides the
	/// text and stops counting.
	/// </summary>
	private float dpenActMaxTime=5f;

	private GameObject dpEIPanel;

	private GameManager gm;
	
	/// <summary>
	/// Row objects in creation order; rows[i] and rpcs[i] always belong to the same row, so search
	/// can read names from rpcs and toggle visibility on rows with one index.
	/// </summary>
	private List<GameObject> rows=new List<GameObject>();

	private List<DPERowPanelController> rpcs = new List<DPERowPanelController>();
	
	private GameObject dpeiImage;

	/// <summary>
	/// Sprite colour saved per button name by disableButton and restored by enableButton, so
	/// enableButton needs an earlier disableButton for that name or its lookup throws
	/// KeyNotFoundException.
	/// </summary>
	public Dictionary<string, Color> bColors = new Dictionary<string, Color>();
	/// <summary>
	/// Enabled flag per button name; updateImage and checkImgAction read it with the indexer, so
	/// the disableButton calls in editImg must have created the entries before those buttons are
	/// clicked.
	/// </summary>
	public Dictionary<string, bool> bEnables = new Dictionary<string, bool>();

	/// <summary>
	/// Nothing is wired unless both the GameManager object and its component exist; every
	/// GameObject.Find below needs its target active at this point, because Find does not return
	/// inactive objects.
	/// </summary>
	private void  Start()
	{
		list = GameObject.Find("DPERowPanel");
		GameObject gameManagerGmo = GameObject.Find("GameManager");

		if ( gameManagerGmo )
		{
			gm = gameManagerGmo.GetComponent<GameManager>();

			if ( gm )
			{
				GameObject dpePanelGmo = GameObject.Find("DPEPanel");
				GameObject dpeContPanelGmo = GameObject.Find("DPEContPanel");
				
				Transform dpNameFieldTransform = dpeContPanelGmo.transform.Find("DPENameField");

				GameObject dpNameFieldGmo = dpNameFieldTransform.gameObject;
				InputField dpNameFieldInputField = dpNameFieldGmo.GetComponent<InputField>();

				// Prefills the name from local game data; ownPackDetailsCallback may replace it
				// when the server reply arrives.
				dpNameFieldInputField.text = gm.gameData.dataPackName;
				

				Transform dpeSearchFieldTransform = dpeContPanelGmo.transform.Find("SearchPanel").Find("DPEPlayerSearchField");
				GameObject dpeSearchFieldGmo = dpeSearchFieldTransform.gameObject;
				InputField dpeSearchFieldInputField = dpeSearchFieldGmo.GetComponent<InputField>();

				// Re-filters the rows on every change to the search text.
				dpeSearchFieldInputField.onValueChanged.AddListener(delegate 
				{
					search();
				});

				dpeiImage = GameObject.Find("DPEIImage");

				editConfirmPanel = GameObject.Find("DataPackEditConfPanel");

				GameObject dpeConfBtn = GameObject.Find("DPEConfBtn");

				Button dpeConfBtnBut = dpeConfBtn.GetComponent<Button>();
				
				dpeConfBtnBut.onClick.AddListener(delegate 
				{
					savePack();
				});
				
				Text dpeConfBtnText = dpeConfBtn.GetComponentInChildren<Text>();
				dpeConfBtnText.text=Translation.GetText("dp-conf");
				
				GameObject dpeCancelBtn = GameObject.Find("DPECancelBtn");
				
				Button dpeCancelBtnBut = dpeCancelBtn.GetComponent<Button>();
				
				dpeCancelBtnBut.onClick.AddListener(delegate 
				{
					hideSaveConf();
				});
				
				Text dpeCancelBtnText = dpeCancelBtn.GetComponentInChildren<Text>();
				dpeCancelBtnText.text=Translation.GetText("dp-canc");

				GameObject gmo = GameObject.Find("DPDesc");
				Text uiText = gmo.GetComponent<Text>();
				uiText.text=Translation.GetText("j-ow");
				
				// The panel is hidden only after its reference is stored, because GameObject.Find
				// cannot locate it again once it is inactive.
				editConfirmPanel.SetActive(false);

				DataPackData[] dataPacks = gm.gameData.dataPackData;

				//DataPackEditIMGConfirm
				GameObject dpeiConfBtn = GameObject.Find("DPEIConfBtn");
				
				Button dpeiConfBtnBut = dpeiConfBtn.GetComponent<Button>();
				
				dpeiConfBtnBut.onClick.AddListener(delegate 
				{
					updateImage();
				});

				Transform imgConfImageTextTransform = dpeiConfBtn.transform.Find("Text");
				Text imgConfImageTextText = imgConfImageTextTransform.GetComponent<Text>();
				imgConfImageTextText.text = Translation.GetText("dp-conf");
				
				GameObject dpeiCancelBtn = GameObject.Find("DPEICancelBtn");
				
				Button dpeiCancelBtnBut = dpeiCancelBtn.GetComponent<Button>();
				
				dpeiCancelBtnBut.onClick.AddListener(delegate 
				{
					hideImgEdit();
				});

				Transform imgCancImageTextTransform = dpeiCancelBtn.transform.Find("Text");
				Text imgCancImageTextText = imgCancImageTextTransform.GetComponent<Text>();
				imgCancImageTextText.text = Translation.GetText("dp-canc"); 
				
				GameObject dpeiCheckBtnAction = GameObject.Find("DPEICheckBtnAction");
				
				Button dpeiCheckBtnButAction = dpeiCheckBtnAction.GetComponent<Button>();
				
				dpeiCheckBtnButAction.onClick.AddListener(delegate 
				{
					checkImgAction();
				});

				Transform imgCheckActionTextTransform = dpeiCheckBtnButAction.transform.Find("Text");
				Text imgCheckActionTextText = imgCheckActionTextTransform.GetComponent<Text>();
				imgCheckActionTextText.text = Translation.GetText("dp-icheck");

				dpEIPanel = GameObject.Find("DataPackEditImgPanel");
				// Hidden after capture for the same reason; editImg later shows it through this
				// stored reference.
				dpEIPanel.SetActive(false);

				// Builds one row per pack entry, so an empty dataPackData array leaves the editor
				// with no rows to search or save.
				for ( int d = 0; d < dataPacks.Length; d++ )
				{
					DataPackData dp = dataPacks[d];

					GameObject rowPanel = UnityEngine.Object.Instantiate(row);

					GameObject dpNameGmo = rowPanel.transform.Find("NameText").gameObject;

					Text dpName = dpNameGmo.GetComponent<Text>();

					dpName.text=dp.Nickname;

					// SetParent keeps the world transform by default, so the local scale is copied
					// from the template afterwards and the anchored position is zeroed.
					rowPanel.transform.SetParent(dpePanelGmo.transform);

					rowPanel.transform.localScale = row.transform.localScale;
					rowPanel.GetComponent<RectTransform>().anchoredPosition=new Vector3(0, 0, 0);

					Transform firstnameInputTransform = rowPanel.transform.Find("FirstnameInput");
					InputField firstnameInput = firstnameInputTransform.GetComponent<InputField>();

					Transform placeholderTransform = firstnameInput.transform.Find("Placeholder");
					GameObject placeholderGmo = placeholderTransform.gameObject;
					Text placeholderText = placeholderGmo.GetComponent<Text>();

					placeholderText.text=Translation.GetText("dp-fnam");

					// The input text comes from the GameManager's name lookup for this player ID,
					// not from dp.Forename; the search uses the stored copy instead.
					firstnameInput.text = this.gm.getPlayerName(dp.PlayerDataID, "f");

					Transform surnameInputTransform = rowPanel.transform.Find("SurnameInput");
					InputField surnameInput = surnameInputTransform.GetComponent<InputField>();

					surnameInput.text = this.gm.getPlayerName(dp.PlayerDataID, "s");

					Transform surnamePlaceholderTransform = surnameInput.transform.Find("Placeholder");
					GameObject surnamePlaceholderGmo = surnamePlaceholderTransform.gameObject;
					Text surnamePlaceholderText = surnamePlaceholderGmo.GetComponent<Text>();

					surnamePlaceholderText.text=Translation.GetText("dp-surn");

					Transform pictureTransform = rowPanel.transform.Find("DPEPicture");
					GameObject pictureGmo = pictureTransform.gameObject;
					Button pictureBtn = pictureGmo.GetComponent<Button>();

					// A local declared inside the loop body, so each row's click listener captures
					// its own player ID rather than a value shared across iterations.
					int playerID = dp.PlayerDataID;

					pictureBtn.onClick.AddListener(delegate
					{
						editImg(playerID);
					});

					// When the entry has a non-empty ImageURL, the row picture is loaded from its
					// ImageURLAction address; otherwise the prefab's picture stays.
					if ( dp.ImageURL != string.Empty) 
					{
						this.gm.getPlayerImageFromURL(dp.ImageURLAction, pictureGmo, true, false, false);
					}
					
					DPERowPanelController dpc = rowPanel.GetComponent<DPERowPanelController>();

					// The row gets its own DataPackData filled with six fields from the entry;
					// savePack and setDPD later work on this copy.
					dpc.dpc = new DataPackData();
					dpc.dpc.Forename = dp.Forename;
					dpc.dpc.ImageURL = dp.ImageURL;
					dpc.dpc.ImageURLAction=dp.ImageURLAction; 
					dpc.dpc.Nickname=dp.Nickname;
					dpc.dpc.PlayerDataID=dp.PlayerDataID;
					dpc.dpc.Surname=dp.Surname;

					// Added in the same order as rpcs so that both lists keep matching indexes.
					rows.Add(rowPanel);
					rpcs.Add(dpc);
				}
				
				GameObject searchField = GameObject.Find("DPEPlayerSearchField");

				InputField searchFieldInputField = searchField.GetComponent<InputField>();
				Transform searchFieldPlaceholderTransform = searchFieldInputField.transform.Find("Placeholder");
				GameObject searchFieldPlaceholderGmo = searchFieldPlaceholderTransform.gameObject;

				Text searchFieldPlaceholderText = searchFieldPlaceholderGmo.GetComponent<Text>();
				searchFieldPlaceholderText.text=Translation.GetText("dp-sp");

				Transform saveBtnTransform = GameObject.Find("DPESaveBtn").transform.Find("Text");
				GameObject saveBtnGmo = saveBtnTransform.gameObject;
				Text saveBtnText = saveBtnGmo.GetComponent<Text>();
				saveBtnText.text=Translation.GetText("dp-spve");

				// The modal is found by the name Unity gives to an instantiated prefab clone.
				GameObject c = GameObject.Find("DatapackEditModal(Clone)");

				GameObject titleTextObject = c.transform.Find("TopPanel").Find("ModalTopPanel").Find("TitleText").gameObject;
				Text titleText = titleTextObject.GetComponent<Text>();

				titleText.text = Translation.GetText("pack-edit");

				// Asks the server for the saved pack name; the reply is handled asynchronously by
				// ownPackDetailsCallback.
				getOwnPackDetails();

				GameObject dpeSaveBtn = GameObject.Find("DPESaveBtn");

				Button dpeSaveBtnBut = dpeSaveBtn.GetComponent<Button>();

				dpeSaveBtnBut.onClick.AddListener(delegate
				{
					checkPack();
				});

				// Optional object: every later use is null-checked, and it starts hidden until a
				// name check fails.
				this.nameTakenText = GameObject.Find("DPENameTakenText");
				if ( this.nameTakenText != null )
				{
					this.nameTakenText.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Acts only when the button is not already recorded as disabled. The guard keeps a second call
	/// from overwriting the saved colour with white. Example: a red button is saved as red and
	/// shown white, a repeat call is skipped, and enableButton restores red.
	/// </summary>
	public void disableButton(GameObject button)
	{
		Button btnButton = button.GetComponent<Button>();

		if ( !bEnables.ContainsKey(button.name) || bEnables[button.name])
		{
			bEnables[button.name]=false;

			SpriteRenderer btnSprite = button.GetComponent<SpriteRenderer>();

			bColors[button.name]=btnSprite.color;
			btnSprite.color=Color.white;

			btnButton.enabled=false;
		}
	}

	/// <summary>
	/// Runs unconditionally and restores the colour saved by the matching disableButton call.
	/// </summary>
	public void enableButton(GameObject button)
	{
		Button btnButton = button.GetComponent<Button>();
		
		bEnables[button.name]=true;
		
		SpriteRenderer btnSprite = button.GetComponent<SpriteRenderer>();
		
		btnSprite.color=bColors[button.name];

		btnButton.enabled=true;
	}

	/// <summary>
	/// Case-insensitive substring match over each row's stored nickname, forename and surname.
	/// Empty search text shows every row, because Contains with an empty string is true. Example:
	/// "ann" keeps a row with forename "Joanna".
	/// </summary>
	public void search()
	{
		GameObject dpePanelGmo = GameObject.Find("DPEPanel");
		GameObject dpeContPanelGmo = GameObject.Find("DPEContPanel");
		
		Transform dpNameFieldTransform = dpeContPanelGmo.transform;
		Transform dpSearchfieldTransform = dpeContPanelGmo.transform;
		
		Transform dpeSearchFieldTransform = dpeContPanelGmo.transform.Find("SearchPanel").Find("DPEPlayerSearchField");
		GameObject dpeSearchFieldGmo = dpeSearchFieldTransform.gameObject;
		InputField dpeSearchFieldInputField = dpeSearchFieldGmo.GetComponent<InputField>();
		
		string dpSearchText=dpeSearchFieldInputField.text.ToLower();

		for (int i = 0; i < rpcs.Count; i++)
		{
			DPERowPanelController rpc = rpcs[i];

			if ( rpc.dpc.Nickname.ToLower().Contains(dpSearchText) ||
			    rpc.dpc.Forename.ToLower().Contains(dpSearchText) ||
			    rpc.dpc.Surname.ToLower().Contains(dpSearchText) )
			{
				rows[i].SetActive(true);
			}
			else
			{
				rows[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Each request adds a new AjaxRequest component to this object and posts only the action key.
	/// </summary>
	public void getOwnPackDetails()
	{
		AjaxRequest postRequest = this.gameObject.AddComponent<AjaxRequest>();
		
		Dictionary<string, string> post = new Dictionary<string, string>();
		post.Add("postaction", "ownPackDetails");
		
		// make the request and send to callback function                       
		postRequest.Post(post, new AjaxRequestWWWCallback(this.ownPackDetailsCallback));
	}
	
	public void ownPackDetailsCallback(UnityWebRequest response)
	{
		// note - response.downloadHandler.text is only valid within this callback function
		JSONNode jsonNode = JSON.Parse(response.downloadHandler.text);

		DPPack pack = JsonUtility.FromJson<DPPack>(response.downloadHandler.text);

		// Only a non-empty name replaces the field text, so a null or empty reply leaves the
		// prefilled value.
		if ( pack.dataPackName != null && pack.dataPackName.Length>0 )
		{
			//DPECont/DPENameField
			GameObject dpNameFieldGmo = GameObject.Find("DPENameField");
			
			InputField dpNameInputField = dpNameFieldGmo.GetComponent<InputField>();

			dpNameInputField.text = pack.dataPackName;
		}
	}

	/// <summary>
	/// Sends the current name field text so the server can check it before anything is saved.
	/// </summary>
	public void checkPack()
	{
		AjaxRequest postRequest = this.gameObject.AddComponent<AjaxRequest>();
		
		Dictionary<string, string> post = new Dictionary<string, string>();
		post.Add("postaction", "checkPack");
		
		GameObject dpeContPanelGmo = GameObject.Find("DPEContPanel");
		
		Transform dpNameFieldTransform = dpeContPanelGmo.transform.Find("DPENameField");
		
		GameObject dpNameFieldGmo = dpNameFieldTransform.gameObject;
		InputField dpNameFieldInputField = dpNameFieldGmo.GetComponent<InputField>();

		string dpName = dpNameFieldInputField.text;

		post.Add("dataPackName", dpName);
		
		// make the request and send to callback function                       
		postRequest.Post(post, new AjaxRequestWWWCallback(this.checkPackCallback));
	}
	
	public void checkPackCallback(UnityWebRequest response)
	{
		// note - response.downloadHandler.text is only valid within this callback function
		JSONNode jsonNode = JSON.Parse(response.downloadHandler.text);
		
		DPPack pack = JsonUtility.FromJson<DPPack>(response.downloadHandler.text);

		// A dataPackID of -1 opens the save confirmation. Any other value shows DPENameTakenText
		// and starts the hide timer in Update.
		if ( pack.dataPackID == -1 )
		{
			showSaveConf();
		}
		else
		{ 
			// Resetting to 0 makes each repeated failed check show the text for the full 5 seconds
			// again.
			this.dpenActTime=0;
			this.dpenActive=true;

			if ( this.nameTakenText != null )
			{
				this.nameTakenText.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Adds each frame's deltaTime while the timer is active and hides the text once more than
	/// dpenActMaxTime has passed.
	/// </summary>
	private void Update()
	{
		if ( dpenActive )
		{
			this.dpenActTime+=Time.deltaTime;
			if ( this.nameTakenText!=null && this.dpenActTime>dpenActMaxTime )
			{
				this.nameTakenText.SetActive(false);
				this.dpenActive=false;
			}
		}
	}
	
	public void showSaveConf() 
	{
		editConfirmPanel.SetActive(true);
	}
	
	public void hideSaveConf() 
	{
		editConfirmPanel.SetActive(false);
	}

	/// <summary>
	/// Closes both sub-panels, shows the loading panel if this object has one under BottomPanel,
	/// then posts the pack name and four values per row.
	/// </summary>
	public void savePack() 
	{
		AjaxRequest postRequest = this.gameObject.AddComponent<AjaxRequest>();

		dpEIPanel.SetActive(false);

		editConfirmPanel = GameObject.Find("DataPackEditConfPanel");
		editConfirmPanel.SetActive(false);

		// Searched relative to this component's own transform, not scene-wide, and skipped when
		// absent.
		Transform bottomPanel = this.transform.Find("BottomPanel");
		if ( bottomPanel )
		{
			Transform dpeLoadingPanel = bottomPanel.Find("DPELoadingPanel");
			if ( dpeLoadingPanel )
			{
				dpeLoadingPanel.gameObject.SetActive(true);
			}
		}

		GameObject dpePanelGmo = GameObject.Find("DPEPanel");
		GameObject dpeContPanelGmo = GameObject.Find("DPEContPanel");
		
		Transform dpNameFieldTransform = dpeContPanelGmo.transform.Find("DPENameField");
		
		GameObject dpNameFieldGmo = dpNameFieldTransform.gameObject;
		InputField dpNameFieldInputField = dpNameFieldGmo.GetComponent<InputField>();
		
		string dpName = dpNameFieldInputField.text;

		Dictionary<string, string> post = new Dictionary<string, string>();
		post.Add("postaction", "editDataPack");
		post.Add("dataPackName", dpName);

		// Go through rows and add player data
		for (int i = 0, len = rows.Count; i < len; i++) 
		{
			GameObject rowGmo = rows[i];

			Transform firstnameInputTransform = rowGmo.transform.Find("FirstnameInput");
			Transform surnameInputTransform = rowGmo.transform.Find("SurnameInput");
			
			GameObject firstnameInputGmo = firstnameInputTransform.gameObject;
			GameObject surnameInputGmo = surnameInputTransform.gameObject;
			
			InputField firstnameInputInputField = firstnameInputGmo.GetComponent<InputField>();
			InputField surnameInputInputField = surnameInputGmo.GetComponent<InputField>();

			// Names are read from the editable inputs, while image URLs come from the row copy
			// that setDPD updates.
			string firstname = firstnameInputInputField.text;
			string surname = surnameInputInputField.text;

			DPERowPanelController rpc = rowGmo.GetComponent<DPERowPanelController>();

			int playerDataID = rpc.dpc.PlayerDataID;

			post.Add("fn-"+playerDataID, firstname);
			post.Add("ln-"+playerDataID, surname);
			post.Add("url-"+playerDataID, rpc.dpc.ImageURL);
			post.Add("urla-"+playerDataID, rpc.dpc.ImageURLAction);
		}

		// The loading overlay stays up until getDatapackPlayersCallback removes it after the
		// reply.
		gm.DrawLoadingActionScreen();
		
		// make the request and send to callback function                       
		postRequest.Post(post, new AjaxRequestWWWCallback(this.editDatapackCallback));

	}

	/// <summary>
	/// A successful edit reply has the same shape as a pack download, so it reuses the same
	/// handler.
	/// </summary>
	public void editDatapackCallback(UnityWebRequest response)
	{
		getDatapackPlayersCallback(response);
	}

	/// <summary>
	/// The button counts as disabled unless bEnables says otherwise. When enabled, the image
	/// panel's entry is copied into the matching row and the panel is closed.
	/// </summary>
	public void updateImage()
	{
		if ( !bEnables["DPEIConfBtn"])
			return;

		DataPackEditImgPanelController imagePanelController = dpEIPanel.GetComponent<DataPackEditImgPanelController>();
		
		setDPD(imagePanelController.dpc);
		
		hideImgEdit();
		
		this.gm.ShowToast(Translation.GetText("m-dpu"), false);
	}
	
	/// <summary>
	/// Installs the returned pack in the GameManager, closes open modals, then rewrites player
	/// names everywhere they are shown and reloads card images before removing the loading screen.
	/// </summary>
	public void getDatapackPlayersCallback(UnityWebRequest response)
	{
		// note - response.downloadHandler.text is only valid within this callback function
		JSONNode jsonNode = JSON.Parse(response.downloadHandler.text);
		JSONNode json = jsonNode["pack"];
		
		DPDataDownload packDownload = JsonUtility.FromJson<DPDataDownload>(response.downloadHandler.text);

		Dictionary<int,DataPackData> dbDataLookup = new Dictionary<int,DataPackData>();
		
		// reset datapack
		GameObject gameManagerGmo = GameObject.Find("GameManager");
		// This local shadows the field; the code below assumes the GameManager object exists.
		GameManager gm = null;
		
		if( gameManagerGmo != null)
		{
			gm = gameManagerGmo.GetComponent<GameManager>();
		}
		
		// The reply's pack, ID, name, vote and rating are passed on together with the literal
		// arguments 1 and 0.
		gm.setPlayerDataPack(packDownload.pack, packDownload.dataPackID, packDownload.Name, packDownload. dataPackVote, packDownload.dataPackRating, 1, 0);

		GameObject dataPackSelectModalGmo = GameObject.Find("DatapackSelectModal(Clone)");
		GameObject.Destroy(dataPackSelectModalGmo);

		ModalController.Instance().closeAllModals();
		
		// update all cards
		GameObject[] playerCardsGmo = GameObject.FindGameObjectsWithTag("CardTemplate");
		List<GameObject> spawnedPlayerCards = gm.spawnedPlayerCards;
		
		for ( int s=0; s<spawnedPlayerCards.Count; s++ ) 
		{
			GameObject spawnedCard = spawnedPlayerCards[s];
			bool active = true;
			
			// An inactive card is switched on briefly because GetComponentInChildren skips
			// inactive objects. It is switched back off once its name is updated.
			if ( !spawnedCard.activeInHierarchy )
			{
				spawnedCard.SetActive(true);
				active=false;
			}

			PlayerCard pc = spawnedCard.GetComponentInChildren<PlayerCard>();
			
			int playerID = pc.PlayerData.playerDataID;

			Transform playerNameTransform = pc.transform.Find("CardTemplate-Name");
			GameObject playerNameGmo = playerNameTransform.gameObject;
			Text playerNameText = playerNameGmo.GetComponent<Text>();
			playerNameText.text = gm.getPlayerName(playerID);
			 

			if ( !active ) 
			{
				spawnedCard.SetActive(false);
			}
		}
		
		// update tactics player cards
		spawnedPlayerCards = gm.spawnedTacticsCards;
		
		for ( int s=0; s<spawnedPlayerCards.Count; s++ ) 
		{
			GameObject spawnedCard = spawnedPlayerCards[s];
			bool active = true;
			
			if ( !spawnedCard.activeInHierarchy )
			{
				spawnedCard.SetActive(true);
				active=false;
			}
			
			PlayerCard pc = spawnedCard.GetComponentInChildren<PlayerCard>();
			
			int playerID = pc.PlayerData.playerDataID;

			Transform playerNameTransform = pc.transform.Find("CardTemplate-Name");
			GameObject playerNameGmo = playerNameTransform.gameObject;
			Text playerNameText = playerNameGmo.GetComponent<Text>();
			playerNameText.text = gm.getPlayerName(playerID);
			
			if ( !active ) 
			{
				spawnedCard.SetActive(false);
			}
		}

		// update tactics formation
		for ( int i = 0; i<5; i++ ) 
		{
			Transform bxTransform = GameObject.Find("box" + i.ToString()).transform;
			Transform playerCircleTransform = bxTransform.Find("TacticsPitchPlayerCircle(Clone)");
			
			Transform playerNameTransform = playerCircleTransform.Find("Text");
			GameObject playerNameGmo = playerNameTransform.gameObject;
			Text playerNameText = playerNameGmo.GetComponent<Text>();

			playerNameText.text = gm.getPlayerName(gm.gameData.tacticsData.lineup[i]);
		}

		// update all cards
		GameObject[] cardTemplates = GameObject.FindGameObjectsWithTag("CardTemplate");
		
		foreach (GameObject cardTemplate in cardTemplates) 
		{
			bool active = true;
			
			if ( !cardTemplate.activeInHierarchy ) 
			{
				cardTemplate.SetActive(true);
				
				active=false;
			}
			
			PlayerCard pc = cardTemplate.GetComponentInChildren<PlayerCard>();
			
			int playerID = pc.PlayerData.playerDataID;

			Transform playerNameTransform = pc.transform.Find("CardTemplate-Name");
			GameObject playerNameGmo = playerNameTransform.gameObject;
			Text playerNameText = playerNameGmo.GetComponent<Text>();
			playerNameText.text = gm.getPlayerName(playerID);

			if ( !active ) 
			{
				cardTemplate.SetActive(false);
			}

			Transform cardTemplateImageContainerGmo = pc.transform.Find("CardTemplate-Image");
			
			// Cards without a direct CardTemplate-Image child keep it one level down under
			// ImageHolder.
			if ( cardTemplateImageContainerGmo == null)
			{
				cardTemplateImageContainerGmo = pc.transform.Find("ImageHolder").Find("CardTemplate-Image");
			}

			GameObject imageContainerGmo = cardTemplateImageContainerGmo.gameObject;
			
			gm.getPlayerImage(playerID, imageContainerGmo, true, false);
		}

		GameObject dataPackModalGmo = GameObject.Find("DataPackModal(Clone)");
		GameObject.Destroy(dataPackModalGmo);
		
		gm.RemoveLoadingActionScreen();
		
		gm.ShowToast(Translation.GetText("m-dpl"), false);
	}

	public void hideImgEdit() 
	{
		dpEIPanel.SetActive(false);
	}

	/// <summary>
	/// Accepts only URLs whose extension is exactly ".png", compared case-sensitively. Example:
	/// "x/p.png" passes, while "x/p.PNG" or "x/p.png?v=2" (extension ".png?v=2") show a toast and
	/// disable both buttons. If Path.GetExtension throws, the extension stays empty and the URL is
	/// rejected.
	/// </summary>
	public void checkImgAction()
	{
		if ( !bEnables["DPEICheckBtnAction"])
			return;

		string urlA=string.Empty;
		int playerID = 0;
		
		GameObject dpeiImgGmoA = GameObject.Find("DPEIImgURLAction");
		GameObject dpeiImgTextGmoA = dpeiImgGmoA.transform.Find("Text").gameObject;
		Text dpeiImgTextA = dpeiImgTextGmoA.GetComponent<Text>();
		
		urlA = dpeiImgGmoA.GetComponent<InputField>().text; 
		
		GameObject dpeiImageActionGmo = GameObject.Find("DPEIImageAction");
		
		string imageExtensionA = string.Empty;

		try{
			imageExtensionA =  Path.GetExtension(urlA);
		}
		catch{}
		
		if ( imageExtensionA != ".png" ) 
		{

			this.gm.ShowToast(Translation.GetText("dpiu-type"), false);
			
			disableButton(GameObject.Find("DPEICheckBtnAction"));
			disableButton(GameObject.Find("DPEIConfBtn"));
		}
		else
		{
			// Loads the URL into the preview image in a coroutine, passing playerID as 0.
			StartCoroutine(PlayerFunctions.UpdateDPTestImageAction(urlA, dpeiImageActionGmo.gameObject, playerID));
		}
	}

	/// <summary>
	/// Previews the first URL field and stores both field values in the image panel's entry, which
	/// updateImage later copies into the row.
	/// </summary>
	public void checkImg()
	{
		string urlN=string.Empty;
		int playerID = 0;
		
		GameObject dpeiImgGmoN = GameObject.Find("DPEIImgURL");
		GameObject dpeiImgTextGmoN = dpeiImgGmoN.transform.Find("Text").gameObject;
		Text dpeiImgTextN = dpeiImgTextGmoN.GetComponent<Text>();
		
		urlN = dpeiImgGmoN.GetComponent<InputField>().text;
		
		GameObject dpeiImgGmoA = GameObject.Find("DPEIImgURLAction");
		
		string urlA = dpeiImgGmoA.GetComponent<InputField>().text;
		
		GameObject dpeiPlayerImageGmo = GameObject.Find("DPEIImage");	
		
		string imageExtensionN =  Path.GetExtension(urlN);
		
		StartCoroutine(PlayerFunctions.UpdateDPTestImage(urlN, dpeiPlayerImageGmo.gameObject, playerID));

		//Update dataPack
		DataPackEditImgPanelController dpeipanel = dpEIPanel.GetComponent<DataPackEditImgPanelController>();

		dpeipanel.dpc.ImageURL = urlN;
		dpeipanel.dpc.ImageURLAction = urlA;
	}

	public void editImgFieldChanged()
	{
		enableButton(GameObject.Find("DPEICheckBtnAction"));
		disableButton(GameObject.Find("DPEIConfBtn"));
	}

	/// <summary>
	/// Opens the image editor for one player. It clears both previews, shows the current picture,
	/// disables both buttons (which also creates their bEnables and bColors entries), and finds the
	/// row's stored URLs.
	/// </summary>
	public void editImg(int playerID) 
	{
		//Enable edit image panel
		dpEIPanel.SetActive(true);
		
		//clear both images - DPEIImage, DPEIImageAction
		GameObject actionGmo = GameObject.Find("DPEIImageAction");
		gm.getPlayerImageFromURL("", actionGmo, false, false, true);

		gm.getPlayerImageFromURL("", dpeiImage, false, false, true);
		gm.getPlayerImage(playerID, dpeiImage, false, false);
		
		disableButton(GameObject.Find("DPEICheckBtnAction"));
		disableButton(GameObject.Find("DPEIConfBtn"));
		
		//DPEIImgURLAction get value from dataPackData
		string urlN=string.Empty;
		string urlA=string.Empty;

		// Takes the first row whose ID matches; if none matches, both URLs stay empty.
		for ( int i=0; i<rpcs.Count; i++ )
		{
			if ( rpcs[i].dpc.PlayerDataID == playerID)
			{
				urlN = rpcs[i].dpc.ImageURL;
				urlA = rpcs[i].dpc.ImageURLAction;
				break;
			}
		}

		//Load original image
		gm.getPlayerImageFromURL(urlA, actionGmo, false, false, true);
		
		//DPEIImgURLAction - set
		GameObject dpeiIMGMO = GameObject.Find("DPEIImgURLAction");
		InputField actionImageUrlInput = dpeiIMGMO.GetComponent<InputField>();
		// Set before the listener below is added, so on the first opening this assignment does not
		// trigger that listener.
		actionImageUrlInput.text = gm.getPlayerUrl(playerID, true); 
		
		gm.getPlayerImageFromURL(urlA, actionGmo, false, false, true);
			
		//onEdit - DPEICheckBtnAction.enable, DPEIConfBtn.disable
		actionImageUrlInput.onValueChanged.AddListener(delegate 
		                                {
			// More than three characters enables the check button and disables confirm; shorter
			// text disables only the check button.
			if ( actionImageUrlInput.text.Length > 3 ) 
			{
				editImgFieldChanged();
			}
			else 
			{
				disableButton(GameObject.Find("DPEICheckBtnAction"));
			}
		});

		//Select row
		DataPackEditImgPanelController imagePanelController = dpEIPanel.GetComponent<DataPackEditImgPanelController>();

		// Hands the matching row's entry to the image panel; checkImg writes edited URLs into it
		// and updateImage sends it back through setDPD.
		for ( int i = 0; i<rows.Count; i++ )
		{
			GameObject rowGmo=rows[i];

			DPERowPanelController rpc = rowGmo.GetComponent<DPERowPanelController>();

			if ( rpc.dpc.PlayerDataID == playerID )
			{
				imagePanelController.dpc = rpc.dpc;
				break;
			}
		}
	}

	/// <summary>
	/// Replaces the entry of the first row with the same PlayerDataID and reloads that row's
	/// picture from its ImageURLAction. With no match nothing changes. search reads the new entry
	/// too, because rpcs holds the same row components.
	/// </summary>
	public void setDPD(DataPackData dpd)
	{
		for ( int i = 0; i<rows.Count; i++ )
		{
			GameObject rowGmo=rows[i];
			
			DPERowPanelController rpc = rowGmo.GetComponent<DPERowPanelController>();

			if ( dpd.PlayerDataID == rpc.dpc.PlayerDataID )
			{
				rpc.dpc=dpd;

				Transform picTransform = rowGmo.transform.Find("DPEPicture");

				gm.getPlayerImageFromURL(dpd.ImageURLAction, picTransform.gameObject, false, false, true);
				
				break;
			}
		}
	}

	public void editImgLog()
	{
		Debug.Log("eil");
	}
}
