using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SocialPlatforms.GameCenter;
using System;
using UnityEngine.Events;

public partial class ModalController : MonoBehaviour {

	static ModalController instance;

	// Prefabs set on the controller: the backdrop every modal sits in, and one per modal kind.
	public GameObject modalPanel;
	public GameObject genericModal;
	public GameObject noCreditsModal;
	public GameObject settingsModal;
	public GameObject clanModal;
	public GameObject clanSettingsModal;
	public GameObject clanBadgeModal;
	public GameObject clanHomeKitModal;
	public GameObject clanCountriesModal;
	public GameObject achievementsModal;
	public GameObject arenasModal;
	public GameObject arenasInfoModal;
	public GameObject rateAppModal;
	public GameObject linkCodeModal;
	public GameObject enterLinkCodeModal;
	public GameObject newOrOldDeviceModal;
	public GameObject androidOrOtherDeviceModal;
	public GameObject crossPromoModal;
	public GameObject gameInviteModal;
	public GameObject facebookFriendModal;
	public GameObject friendsModal;
	public GameObject friendlyModal;
	public GameObject playerProfileModal;
	public GameObject playerModal;
	public GameObject shopPlayerModal;
	public GameObject packModal;
	public GameObject cashModal;
	public GameObject divisionModal;
	public GameObject newPlayersModal;
	public GameObject requestPlayersModal;
	public GameObject activityModal;
	public GameObject tvModal;
	public GameObject leaderboardModal;
	public GameObject introModal;
	public GameObject chooseKitModal;
	public GameObject buyKitModal;
	public GameObject changeNameModal;
	public GameObject cdKeyModal;
	public GameObject languagesModal;
	public GameObject dataPackNoDataPackModal;
	public GameObject dataPackList;
	public GameObject dataPackEditor;
	// Row prefabs for the fixture, replay and news listings.
	public GameObject fixtureRow;
	public GameObject fixtureRowHitbox;
	public GameObject playerRow;
	public GameObject clanInviteRow;
	public GameObject clanInviteRowHitbox;
	public GameObject friendRequestRow;
	public GameObject friendRequestRowHitBox;
	public GameObject newsRow;
	public GameObject newsRowHitbox;

	public GameManager gm;
	public Clan clan;
	public Settings settings;
	public ModalContentsManager modalContentManager;

	// Open modals, oldest first; the backdrop they share is activeModalPanel.
	public List<GameObject> modalStack = new List<GameObject>();
	public GameObject activeModalPanel;
	public GameObject dpList;
	// The newest mirror row of the arenas modal (see DrawArenaModalContent).
	public GameObject CloneHolder;

	public GameObject betPanel;
	public GameObject friendlyModalLoadingPanel;
	public List<int> betAmounts = new List<int> { 0, 100, 500, 1000, 5000 };
	public int selectedBetAmountIndex = 0;
	public int selectedFriendlyArena = 1;
	public int friendlyRequestedCid = 0;
	public int friendlyRequesterCid = 0;

	public int changeNamePrice = 100;
	public bool leftApp = false;
	public int replayArena = 1;
	public int challengeArena = 1;
	public FixtureData[] tvFixtureData;
	public bool showFixtureShareButton = true;
	public Dictionary<int, string> clanLeaderboardData = new Dictionary<int, string>();
	public int currentMaxInfoPanels = 0;
	public int currentNewsArticle = 0;
	public DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public int ModalCount { get { return modalStack.Count; } }

	public static ModalController Instance()
	{
		if (instance == null) {
			instance = GameObject.Find("OverlayCanvas/ModalController(Clone)").GetComponent<ModalController>();
		}
		return instance;
	}

	void Awake()
	{
		instance = this;
		FindReferences();
	}

	/// <summary>
	/// Picks up the scene objects the modals work with. Objects that are not there yet are looked
	/// up again the next time a modal opens.
	/// </summary>
	void FindReferences()
	{
		GameObject found;
		if (gm == null && (found = GameObject.Find("GameManager")) != null) gm = found.GetComponent<GameManager>();
		if (clan == null && (found = GameObject.Find("Clan")) != null) clan = found.GetComponent<Clan>();
		if (settings == null && (found = GameObject.Find("Settings")) != null) settings = found.GetComponent<Settings>();
		if (modalContentManager == null && (found = GameObject.Find("ModalCanvas")) != null && found.transform.Find("ModalContents") != null) {
			modalContentManager = found.transform.Find("ModalContents").GetComponent<ModalContentsManager>();
		}
	}

	public GameObject GetModalPrefab(GameObject prefab)
	{
		if (prefab == null) {
			Util.DebugLog("###ModalController.GetModalPrefab(): no prefab set for this modal");
		}
		return prefab;
	}

	/// <summary>
	/// Opens a modal on top of those already open. Every modal shares one backdrop under
	/// OverlayCanvas; tapping the backdrop closes the top modal. Level 1 is a first modal with a
	/// close button that shuts everything, level 2 is a child with a back button that returns to
	/// the modal beneath. With hidePrevious the modal beneath is hidden until this one closes.
	/// </summary>
	public GameObject displayModal(GameObject prefab, string title, int level, bool showCloseButton, bool hidePrevious = false)
	{
		FindReferences();
		if (activeModalPanel == null) {
			activeModalPanel = Instantiate(modalPanel, GameObject.Find("OverlayCanvas").transform, false);
			activeModalPanel.GetComponent<Button>().onClick.AddListener(() => closeModal());
		}
		if (hidePrevious && modalStack.Count > 0) {
			modalStack[modalStack.Count - 1].SetActive(false);
		}

		GameObject modal = Instantiate(prefab, activeModalPanel.transform, false);
		Transform topPanel = modal.transform.Find("TopPanel/ModalTopPanel");
		if (topPanel != null) {
			Transform titleText = topPanel.Find("TitleText");
			if (titleText != null) {
				titleText.GetComponent<Text>().text = title;
			}
			Transform backButton = topPanel.Find("BackButton");
			if (backButton != null) {
				backButton.gameObject.SetActive(level > 1);
				backButton.GetComponent<Button>().onClick.AddListener(() => closeModal());
			}
			Transform closeButton = topPanel.Find("CloseButton");
			if (closeButton != null) {
				closeButton.gameObject.SetActive(showCloseButton);
				closeButton.GetComponent<Button>().onClick.AddListener(() => closeAllModals());
			}
		}
		Transform closePanelButton = modal.transform.Find("ClosePanel/CloseButton");
		if (closePanelButton != null) {
			closePanelButton.GetComponent<Button>().onClick.AddListener(() => closeModal());
		}

		modalStack.Add(modal);
		return modal;
	}

	/// <summary>
	/// The rate prompt has no title bar; its own buttons (RateAppManager) close it.
	/// </summary>
	public GameObject displayRateModal(GameObject prefab)
	{
		GameObject modal = displayModal(prefab, string.Empty, 1, false, false);
		activeModalPanel.GetComponent<Button>().interactable = false;
		return modal;
	}

	public GameObject getOpenModal(string modalName)
	{
		foreach (GameObject modal in modalStack) {
			if (modal != null && modal.name == modalName) {
				return modal;
			}
		}
		return null;
	}

	/// <summary>
	/// Closes the top modal. The one beneath shows again; with none left the backdrop goes too.
	/// </summary>
	public void closeModal()
	{
		if (modalStack.Count == 0) {
			return;
		}
		GameObject top = modalStack[modalStack.Count - 1];
		modalStack.RemoveAt(modalStack.Count - 1);
		Destroy(top);
		if (modalStack.Count == 0) {
			CloseModalPanel();
		} else {
			modalStack[modalStack.Count - 1].SetActive(true);
			SetActiveCurrentModalCamera(true);
		}
	}

	public void closeAllModals()
	{
		foreach (GameObject modal in modalStack) {
			Destroy(modal);
		}
		modalStack.Clear();
		CloseModalPanel();
	}

	void CloseModalPanel()
	{
		if (activeModalPanel != null) {
			Destroy(activeModalPanel);
			activeModalPanel = null;
		}
		if (modalContentManager != null) {
			modalContentManager.HideModalContents();
		}
	}

	/// <summary>
	/// The rows of a scroll area are drawn by the modal camera from ModalContents; switching it off
	/// hides them (for example while a child modal or the loading screen covers the list).
	/// </summary>
	public void SetActiveCurrentModalCamera(bool active)
	{
		if (modalContentManager != null) {
			modalContentManager.SetContentsVisible(active);
		}
	}

	/// <summary>
	/// Runs a frame after the rows are generated: the contents show through the scroll view, and
	/// the scroll view's panel is made as tall as the rows so that it scrolls over all of them.
	/// </summary>
	public IEnumerator SetupModalScrollArea(GameObject contents, GameObject scrollView, int contentsIndex)
	{
		yield return null;
		if (contents == null || scrollView == null) {
			yield break;
		}
		float height = 0f;
		foreach (Transform child in contents.transform) {
			RectTransform row = child as RectTransform;
			if (row != null && child.gameObject.activeSelf) {
				height = Mathf.Max(height, -row.anchoredPosition.y + row.rect.height / 2f);
			}
		}
		RectTransform contentsRect = contents.GetComponent<RectTransform>();
		contentsRect.sizeDelta = new Vector2(contentsRect.sizeDelta.x, height);
		if (scrollView.transform.childCount > 0) {
			RectTransform panel = scrollView.transform.GetChild(0) as RectTransform;
			if (panel != null) {
				panel.sizeDelta = new Vector2(panel.sizeDelta.x, height);
			}
		}
		modalContentManager.ShowModalContents(contentsIndex);
	}

	/// <summary>
	/// Removes the rows of an earlier drawing, keeping the template row, which is switched on
	/// again so that the rows copied from it start active.
	/// </summary>
	public void DestroyOldModalRows(Transform container, GameObject template)
	{
		foreach (Transform child in container) {
			if (child.gameObject != template) {
				Destroy(child.gameObject);
			}
		}
		template.SetActive(true);
	}

	public void DestroyOldModalHitBoxes(Transform container)
	{
		foreach (Transform child in container) {
			Destroy(child.gameObject);
		}
	}

	/// <summary>
	/// Copies the container's RowHitBox template (or its first child where the template has another
	/// name) as "HitboxRow" + index, one template height below the previous index.
	/// </summary>
	public GameObject GenerateHitboxRow(Transform container, int index)
	{
		Transform template = container.Find("RowHitBox");
		if (template == null) {
			template = container.GetChild(0);
		}
		GameObject row = Instantiate(template.gameObject, container, false);
		row.name = "HitboxRow" + index;
		row.SetActive(true);
		PlaceRow(template, row.transform, index);
		return row;
	}

	/// <summary>
	/// Copies template number templateIndex of the contents (the contents' children in order) as
	/// "VisualRow" + index. A row of that name left from an earlier drawing is replaced.
	/// </summary>
	public GameObject GenerateVisualRow(GameObject contents, int index, int templateIndex)
	{
		Transform template = contents.transform.GetChild(templateIndex);
		Transform old = contents.transform.Find("VisualRow" + index);
		if (old != null) {
			Destroy(old.gameObject);
		}
		GameObject row = Instantiate(template.gameObject, contents.transform, false);
		row.name = "VisualRow" + index;
		row.SetActive(true);
		PlaceRow(template, row.transform, index);
		return row;
	}

	void PlaceRow(Transform template, Transform row, int index)
	{
		RectTransform templateRect = template as RectTransform;
		RectTransform rowRect = row as RectTransform;
		if (templateRect != null && rowRect != null) {
			rowRect.anchoredPosition = templateRect.anchoredPosition - new Vector2(0f, templateRect.rect.height * index);
		}
	}

	/// <summary>
	/// A yes/no question. Yes runs the action, which closes the modal itself where it needs to; no
	/// closes the question.
	/// </summary>
	public void ShowGenericModal(string message, UnityAction yesAction, string yesText, string noText)
	{
		GameObject modal = displayModal(GetModalPrefab(genericModal), string.Empty, 2, false, false);
		modal.name = "GenericModal";
		Transform bottomPanel = modal.transform.Find("BottomPanel");
		bottomPanel.Find("MessageText").GetComponent<Text>().text = message;
		Transform yesButton = bottomPanel.Find("YesButton");
		yesButton.GetComponentInChildren<Text>().text = yesText;
		yesButton.GetComponent<Button>().onClick.AddListener(yesAction);
		Transform noButton = bottomPanel.Find("NoButton");
		noButton.GetComponentInChildren<Text>().text = noText;
		noButton.GetComponent<Button>().onClick.AddListener(() => closeModal());
	}

	/// <summary>
	/// Tells the player the balance is short; the button closes every modal and moves to the
	/// shop screen (screen 0).
	/// </summary>
	public void showNoCreditsModal(string title, string message, string buttonText)
	{
		GameObject modal = displayModal(GetModalPrefab(noCreditsModal), title, 2, true, false);
		Transform bottomPanel = modal.transform.Find("BottomPanel");
		bottomPanel.Find("MessageText").GetComponent<Text>().text = message;
		Transform shopButton = bottomPanel.Find("ShopButton");
		shopButton.GetComponentInChildren<Text>().text = buttonText;
		shopButton.GetComponent<Button>().onClick.AddListener(() => {
			closeAllModals();
			GameObject.Find("ScreenScroller").GetComponent<ScreenController>().MoveToScreen(0);
		});
	}

	public void LoadClanBadge(int badgeId, Transform target)
	{
		GameObject.Find("MenuGlobals").GetComponent<ClanImageController>().LoadClanBadge(badgeId, target);
	}

	/// <summary>
	/// Stores on the server when the news was last viewed (clubData.infoViewedDate).
	/// </summary>
	void SetInfoDate()
	{
		AjaxRequest request = gameObject.AddComponent<AjaxRequest>();
		Dictionary<string, string> args = new Dictionary<string, string>();
		args.Add("postaction", "setInfoViewedDate");
		args.Add("infoViewedDate", gm.gameData.clubData.infoViewedDate.ToString());
		request.Post(args, SetInfoDateCallback);
	}

	void SetInfoDateCallback(UnityWebRequest response)
	{
		Util.DebugLog("###SetInfoDateCallback() " + response.downloadHandler.text);
	}

	/// <summary>
	/// Waits a frame so the wrapped text has its height, then sizes the row's sprite to the row.
	/// </summary>
	IEnumerator SetMessageHeight(SpriteRenderer background, RectTransform row)
	{
		yield return null;
		background.size = new Vector2(row.rect.width, row.rect.height);
	}

	/// <summary>
	/// Waits a frame, then gives the hitbox's text area the height of the shown text.
	/// </summary>
	IEnumerator SetTextHeight(RectTransform hitboxText, RectTransform bodyText)
	{
		yield return null;
		hitboxText.sizeDelta = new Vector2(hitboxText.sizeDelta.x, bodyText.sizeDelta.y);
	}

	/// <summary>
	/// Fills the profile's line-up: one slot per lineup position with that player's name and
	/// rating, and the formation's name. Empty positions (0) are hidden.
	/// </summary>
	void DrawPlayerProfileLineup(Transform profileContent, Transform profileHitboxes, PlayerData[] playerData, TacticsData tacticsData)
	{
		Transform lineupPanel = profileContent.Find("PlayerProfile-LineUp");
		lineupPanel.Find("FormationText").GetComponent<Text>().text = Util.getFormationName(tacticsData.formationID);
		for (int i = 0; i < tacticsData.lineup.Length; i++) {
			Transform slot = lineupPanel.Find("Player" + (i + 1));
			if (slot == null) {
				continue;
			}
			PlayerData player = Array.Find(playerData, p => p.playerDataID == tacticsData.lineup[i]);
			slot.gameObject.SetActive(player != null);
			if (player != null) {
				slot.Find("PlayerName").GetComponent<Text>().text = gm.getPlayerName(player.playerDataID);
				slot.Find("PlayerRating").GetComponent<Text>().text = player.rating.ToString();
			}
		}
	}

	/// <summary>
	/// Asks the server for the fixtures shown on the TV / replays tab. The answer is kept in
	/// gameData.tvFixtureData and tvFixtureData, and the open tab is drawn again.
	/// </summary>
	void GetTVFixtureListData()
	{
		AjaxRequest request = gameObject.AddComponent<AjaxRequest>();
		Dictionary<string, string> args = new Dictionary<string, string>();
		args.Add("postaction", "tvFixtureList");
		request.Post(args, GetTVFixtureListDataCallback);
	}

	void GetTVFixtureListDataCallback(UnityWebRequest response)
	{
		GameData data = JsonUtility.FromJson<GameData>(response.downloadHandler.text);
		gm.gameData.tvFixtureData = data.tvFixtureData ?? new FixtureData[0];
		tvFixtureData = gm.gameData.tvFixtureData;
		if (GameObject.Find("ActivityModal") != null) {
			ShowFixtureListPanel(3, replayArena);
		} else if (GameObject.Find("TVModal") != null) {
			ShowTVFixtureListPanel(replayArena);
		}
	}

	void ShowPreivousReplayPanel()
	{
		ShowFixtureListPanel(3, replayArena - 1);
	}

	void ShowNextReplayPanel()
	{
		ShowFixtureListPanel(3, replayArena + 1);
	}

	/// <summary>
	/// Waits a frame for the profile to be laid out, then shows the blip on the achievements
	/// button when an achieved reward is still unclaimed.
	/// </summary>
	IEnumerator DelayedSetAchievementblip()
	{
		yield return null;
		bool unclaimed = false;
		foreach (ServerAchievement achievement in gm.gameData.achievementsData) {
			if (achievement.achieved == 1 && achievement.claimed == 0) {
				unclaimed = true;
			}
		}
		GameObject profile = GameObject.Find("OverlayCanvas/ModalPanel(Clone)/PlayerProfileModal(Clone)");
		if (profile != null) {
			Transform blip = profile.transform.Find("BottomPanel/ScrollView/PlayerProfilePanel/PlayerProfile-AchievementButton/NotificationImage");
			if (blip != null) {
				blip.gameObject.SetActive(unclaimed);
			}
		}
	}

	/// <summary>
	/// Shares a replay with the clan: the fixture is posted to the clan messages.
	/// </summary>
	void ShowShareFixtureModal(long fixtureId)
	{
		ShowGenericModal(Translation.GetText("fixture-share"), () => {
			Dictionary<string, string> postData = new Dictionary<string, string>();
			postData.Add("postaction", "shareFixture");
			postData.Add("clanId", gm.gameData.clanData.clanID.ToString());
			postData.Add("fixtureID", fixtureId.ToString());
			postData.Add("clubName", gm.gameData.clubData.clubName);
			clan.socket.SendCommandToSocket(postData);
			closeModal();
			gm.ShowToast(Translation.GetText("string-message-sent"), true);
		}, Translation.GetText("string-yes"), Translation.GetText("string-no"));
	}

	void disabledShareFixture()
	{
		gm.ShowToast(Translation.GetText("fixture-share"), true);
	}

	/// <summary>
	/// The club's own recent fixtures (gameData.fixtureData), each with a replay button.
	/// </summary>
	void drawFixtureModal()
	{
		GameObject modal = displayModal(GetModalPrefab(tvModal), Translation.GetText("fixtures"), 2, true, false);
		modal.name = "FixturesModal";
		Transform panel = modal.transform.Find("BottomPanel/FixturesScrollView/FixturesPanel");
		DestroyOldModalHitBoxes(panel);
		for (int i = 0; i < gm.gameData.fixtureData.Length; i++) {
			FixtureData fixture = gm.gameData.fixtureData[i];
			GameObject row = Instantiate(GetModalPrefab(fixtureRow), panel, false);
			row.name = "Fixture" + (i + 1);
			row.transform.Find("ScoreText").GetComponent<Text>().text = fixture.HomeScore + " - " + fixture.AwayScore;
			row.transform.Find("HomeManagerPanel/HomeManagerName").GetComponent<Text>().text = fixture.HomeManagerName;
			row.transform.Find("AwayManagerPanel/AwayManagerName").GetComponent<Text>().text = fixture.AwayManagerName;
			int index = i;
			row.transform.Find("FixtureWatchButton").GetComponent<Button>().onClick.AddListener(() => {
				PlayReplay(index);
				closeAllModals();
			});
		}
	}

	/// <summary>
	/// Adds news rows from currentNewsArticle up to currentMaxInfoPanels, newest first, each with
	/// its date; a row with a link opens it.
	/// </summary>
	void reGenerateNewsArticles(DateTime epochDate, GameObject scrollViewItem, Transform hitBoxParent)
	{
		for (int i = currentNewsArticle; i < currentMaxInfoPanels; i++) {
			InfoData info = gm.gameData.infoData[i];
			GameObject rowPanel = Instantiate(GetModalPrefab(newsRow), scrollViewItem.transform, false);
			GameObject rowPanelHitbox = Instantiate(GetModalPrefab(newsRowHitbox), hitBoxParent, false);
			rowPanel.transform.Find("Heading/TitleText").GetComponent<Text>().text = info.InfoTitle;
			rowPanel.transform.Find("Heading/DateText").GetComponent<Text>().text = epochDate.AddSeconds(info.InfoDate).ToString("dd/MM/yyyy");
			rowPanel.transform.Find("BodyTextContainer/BodyText").GetComponent<Text>().text = info.InfoMessage;
			if (!string.IsNullOrEmpty(info.LinkURL)) {
				string url = info.LinkURL;
				rowPanelHitbox.GetComponent<Button>().onClick.AddListener(() => OpenPage(url));
			}
			StartCoroutine(SetMessageHeight(rowPanel.GetComponent<SpriteRenderer>(), rowPanel.GetComponent<RectTransform>()));
			StartCoroutine(SetTextHeight(rowPanelHitbox.transform.Find("BodyTextContainer/BodyText").GetComponent<RectTransform>(), rowPanel.transform.Find("BodyTextContainer/BodyText").GetComponent<RectTransform>()));
		}
		currentNewsArticle = currentMaxInfoPanels;
	}

	/// <summary>
	/// Accepting or rejecting removes the invite locally and its rows; the answer goes to the server
	/// through Clan.
	/// </summary>
	void AcceptClanInvite(GameObject rowPanel, GameObject rowPanelHitbox, int clanID)
	{
		RemoveClanInvite(rowPanel, rowPanelHitbox, clanID);
		clan.AcceptClanInvite(clanID);
		closeAllModals();
	}

	void RejectClanInvite(GameObject rowPanel, GameObject rowPanelHitbox, int clanID)
	{
		RemoveClanInvite(rowPanel, rowPanelHitbox, clanID);
		clan.RejectClanInvite(clanID);
	}

	void RemoveClanInvite(GameObject rowPanel, GameObject rowPanelHitbox, int clanID)
	{
		gm.gameData.clanInviteData = Array.FindAll(gm.gameData.clanInviteData, invite => invite.ClanID != clanID);
		Destroy(rowPanel);
		Destroy(rowPanelHitbox);
		gm.UpdateInfoBlob();
	}

	void AcceptFriendRequestInvite(GameObject rowPanel, GameObject rowPanelHitbox, int fromPlayerId)
	{
		RemoveFriendRequest(rowPanel, rowPanelHitbox, fromPlayerId);
		clan.acceptFriendRequest(fromPlayerId);
	}

	void RejectFriendRequestInvite(GameObject rowPanel, GameObject rowPanelHitbox, int fromPlayerId)
	{
		RemoveFriendRequest(rowPanel, rowPanelHitbox, fromPlayerId);
		clan.rejectFriendRequest(fromPlayerId);
	}

	void RemoveFriendRequest(GameObject rowPanel, GameObject rowPanelHitbox, int fromPlayerId)
	{
		gm.gameData.friendInviteData = Array.FindAll(gm.gameData.friendInviteData, invite => invite.SenderCustomerID != fromPlayerId);
		Destroy(rowPanel);
		Destroy(rowPanelHitbox);
		gm.UpdateInfoBlob();
	}

	void ViewFriendRequestProfile(int fromPlayerId)
	{
		ProfileHandler(fromPlayerId);
	}

	/// <summary>
	/// Shows a club's profile: the own club at once, any other after its profile data arrives
	/// (viewedProfile* in gameData).
	/// </summary>
	public void ProfileHandler(int customerID)
	{
		FindReferences();
		if (customerID == gm.gameData.clubData.customerID) {
			ShowPlayerProfileModal(false);
			return;
		}
		AjaxRequest request = gameObject.AddComponent<AjaxRequest>();
		Dictionary<string, string> args = new Dictionary<string, string>();
		args.Add("postaction", "viewProfile");
		args.Add("customerId", customerID.ToString());
		request.Post(args, ProfileHandlerCallback);
	}

	void ProfileHandlerCallback(UnityWebRequest response)
	{
		GameData data = JsonUtility.FromJson<GameData>(response.downloadHandler.text);
		gm.gameData.viewedProfileClubData = data.viewedProfileClubData;
		gm.gameData.viewedProfileplayerData = data.viewedProfileplayerData;
		gm.gameData.viewedProfileTacticsData = data.viewedProfileTacticsData;
		gm.gameData.viewedManagerLevelUnlocksData = data.viewedManagerLevelUnlocksData;
		ShowPlayerProfileModal(true);
	}

	/// <summary>
	/// The friendly set-up: arena (1 up to the club's arena) and entry fee. A direct request goes
	/// to one club (requestedId); otherwise the friendly is hosted for the whole clan.
	/// </summary>
	public void ShowFriendlyModal(bool directRequest, int requestedId)
	{
		FindReferences();
		GameObject modal = displayModal(GetModalPrefab(friendlyModal), Translation.GetText("friendly-match"), 1, true, false);
		Transform bottomPanel = modal.transform.Find("BottomPanel");
		betPanel = bottomPanel.Find("BetPanel").gameObject;
		friendlyModalLoadingPanel = modal.transform.Find("LoadingPanel").gameObject;
		friendlyModalLoadingPanel.SetActive(false);

		selectedBetAmountIndex = 0;
		SelectBetAmount(selectedBetAmountIndex);
		betPanel.transform.Find("BetButtonLeft").GetComponent<Button>().onClick.AddListener(() => SelectNextFriendlyBetAmount(true));
		betPanel.transform.Find("BetButtonRight").GetComponent<Button>().onClick.AddListener(() => SelectNextFriendlyBetAmount(false));

		SelectFriendlyArena(Util.GetArenaLevel(gm.gameData.clubData.gamePoints));
		bottomPanel.Find("ArenaButtonLeft").GetComponent<Button>().onClick.AddListener(() => SelectNextFriendlyArena(true));
		bottomPanel.Find("ArenaButtonRight").GetComponent<Button>().onClick.AddListener(() => SelectNextFriendlyArena(false));

		Button hostButton = bottomPanel.Find("HostButton").GetComponent<Button>();
		hostButton.GetComponentInChildren<Text>().text = Translation.GetText("friendly-match");
		hostButton.onClick.AddListener(() => HostFriendly(selectedFriendlyArena, directRequest, requestedId));
	}

	/// <summary>
	/// A player's card in the player modal (PlayerModal fills it for the given kind).
	/// </summary>
	public void showPlayerModal(PlayerData playerData, PlayerModalType type)
	{
		GameObject modal = displayModal(GetModalPrefab(playerModal), string.Empty, 2, true, false);
		modal.name = "PlayerCardModal(Clone)";
		PlayerModal card = modal.GetComponentInChildren<PlayerModal>();
		card.PlayerData = playerData;
		card.FillPlayerModal(type);
	}

	/// <summary>
	/// A transfer list player's card with its buy buttons; BuyPlayer and its callback find the modal and the
	/// buttons by these names.
	/// </summary>
	public void showShopPlayerModal(PlayerData playerData, PlayerModalType type)
	{
		GameObject modal = displayModal(GetModalPrefab(shopPlayerModal), string.Empty, 2, true, false);
		modal.name = "PlayerCardShopModal";
		PlayerModal card = modal.GetComponentInChildren<PlayerModal>();
		card.PlayerData = playerData;
		card.FillPlayerModal(type);
		modal.transform.Find("BuyPlayer/Image").GetComponent<Button>().onClick.AddListener(() => BRITEVEX.Player.PlayerFunctions.PlayerFunctions.BuyPlayer(playerData, false));
		modal.transform.Find("BuyPlayerMulti/Image").GetComponent<Button>().onClick.AddListener(() => BRITEVEX.Player.PlayerFunctions.PlayerFunctions.BuyPlayer(playerData, true));
	}

	/// <summary>
	/// A pack's contents for the arena. From a slot (packSlot above 0) it can be unlocked if not yet
	/// started (no price, creditAmount 0), or opened at once for creditAmount credits; from the arena
	/// info it only shows what it holds.
	/// </summary>
	public void showPackModal(int packLevel, int packSlot, int creditAmount, int modalType, int arenaLevel)
	{
		FindReferences();
		GameObject modal = displayModal(GetModalPrefab(packModal), Util.GetArenaLevelName(arenaLevel), 2, true, false);
		modal.name = "PackModal(Clone)";
		Transform bottomPanel = modal.transform.Find("BottomPanel");
		bottomPanel.Find("CardAmount").GetComponent<Text>().text = "+" + Util.NumberFormatter(Util.GetPackCardTotal(packLevel, arenaLevel)) + " " + Translation.GetText("string-xp");
		Transform openButton = bottomPanel.Find("OpenButton");
		Transform unlockButton = bottomPanel.Find("UnlockButton");
		openButton.gameObject.SetActive(packSlot > 0);
		unlockButton.gameObject.SetActive(packSlot > 0 && creditAmount == 0);
		if (packSlot > 0) {
			openButton.Find("AmountText").GetComponent<Text>().text = creditAmount.ToString();
			openButton.GetComponent<Button>().onClick.AddListener(() => {
				closeAllModals();
				gm.buyPack(packLevel, packSlot, creditAmount);
			});
			unlockButton.GetComponent<Button>().onClick.AddListener(() => {
				closeAllModals();
				gm.startPackSlot(packSlot);
			});
		}
	}

	/// <summary>
	/// Buying cash with credits.
	/// </summary>
	public void showCashModal(int cashLevel, int creditAmount, int cashAmount)
	{
		FindReferences();
		GameObject modal = displayModal(GetModalPrefab(cashModal), Translation.GetText("shopScreen-cash"), 1, true, false);
		Transform bottomPanel = modal.transform.Find("BottomPanel");
		bottomPanel.Find("CashAmount").GetComponent<Text>().text = Util.NumberFormatter(cashAmount);
		Transform buyButton = bottomPanel.Find("BuyButton");
		buyButton.Find("AmountText").GetComponent<Text>().text = creditAmount.ToString();
		buyButton.GetComponent<Button>().onClick.AddListener(() => {
			closeAllModals();
			gm.buyCash(cashLevel);
		});
	}

	/// <summary>
	/// The player changes not yet viewed (playerChangesData with ViewedDate 0): one card each,
	/// marked viewed once shown. Returns whether there was any to show.
	/// </summary>
	public bool showNewPlayersModal()
	{
		FindReferences();
		if (gm.gameData.playerChangesData == null) {
			return false;
		}
		PlayerChangesData[] unviewed = Array.FindAll(gm.gameData.playerChangesData, change => change.ViewedDate == 0);
		if (unviewed.Length == 0) {
			return false;
		}
		GameObject modal = displayModal(GetModalPrefab(newPlayersModal), Translation.GetText("new-players"), 1, true, false);
		modal.name = "NewPlayersModal";
		Transform panel = modal.transform.Find("BottomPanel/CardsPanel");
		GameObject template = panel.Find("PlayerCard").gameObject;
		int now = (int)(DateTime.UtcNow - epochStart).TotalSeconds + gm.serverTimeDifference;
		foreach (PlayerChangesData change in unviewed) {
			PlayerData playerData = Array.Find(gm.gameData.allPlayerData, p => p.playerDataID == change.PlayerDataID);
			if (playerData != null) {
				GameObject card = Instantiate(template, panel, false);
				card.GetComponent<PlayerCard>().PlayerData = playerData;
				card.GetComponent<PlayerCard>().FillPlayerCard(PlayerCardType.SmallCardTemplate, false);
				card.SetActive(true);
			}
			change.ViewedDate = now;
		}
		template.SetActive(false);
		return true;
	}

	/// <summary>
	/// The donations received while away (donationMessageData): who sent how much XP for which
	/// player, one line each.
	/// </summary>
	public void showDonationsMessage()
	{
		FindReferences();
		DonationMessageData donations = gm.gameData.donationMessageData;
		string received = string.Empty;
		for (int i = 0; i < donations.dm_PlayerDataID.Length; i++) {
			if (donations.dm_PlayerDataID[i] > 0) {
				received += " x" + donations.dm_XPSent[i] + Translation.GetText("string-xp") + " " + gm.getPlayerName(donations.dm_PlayerDataID[i]) + " " + Translation.GetText("donation-received-from") + " " + donations.dm_ClubName[i] + "\n";
			}
		}
		GameObject modal = displayModal(GetModalPrefab(genericModal), Translation.GetText("donation-received"), 1, true, false);
		Transform bottomPanel = modal.transform.Find("BottomPanel");
		bottomPanel.Find("MessageText").GetComponent<Text>().text = received;
		bottomPanel.Find("YesButton").GetComponentInChildren<Text>().text = Translation.GetText("close");
		bottomPanel.Find("YesButton").GetComponent<Button>().onClick.AddListener(() => closeModal());
		bottomPanel.Find("NoButton").gameObject.SetActive(false);
	}

	/// <summary>
	/// The club's division (leagueTypeID): its name, image, position, and the places that are
	/// promoted (above GetDivisionPromotion) and relegated (the last GetDivisionRelegated of 100).
	/// </summary>
	public void showDivisionModal()
	{
		FindReferences();
		DrawDivisionModal(gm.gameData.clubData.leagueTypeID);
	}

	/// <summary>
	/// After a season: the division the club played in (oldleagueTypeID).
	/// </summary>
	public void showOldDivisionModal()
	{
		FindReferences();
		DrawDivisionModal(gm.gameData.clubData.oldleagueTypeID).name = "OldDivisionModal";
	}

	GameObject DrawDivisionModal(int leagueTypeID)
	{
		GameObject modal = displayModal(GetModalPrefab(divisionModal), Translation.GetText("divisions"), 1, true, false);
		Transform bottomPanel = modal.transform.Find("BottomPanel");
		bottomPanel.Find("DivisionName").GetComponent<Text>().text = Util.GetDivisionName(leagueTypeID);
		bottomPanel.Find("DivisionImage").GetComponent<ArenaImageController>().LoadDivisionImage(leagueTypeID - 1);
		bottomPanel.Find("PositionText").GetComponent<Text>().text = gm.gameData.clubData.leaguePosition.ToString();
		bottomPanel.Find("PromotionText").GetComponent<Text>().text = Util.GetDivisionPromotion(leagueTypeID).ToString();
		bottomPanel.Find("RelegationText").GetComponent<Text>().text = Util.GetDivisionRelegated(leagueTypeID).ToString();
		return modal;
	}

	/// <summary>
	/// The activity modal opened on the daily login tab.
	/// </summary>
	public void createDailyLoginModal()
	{
		FindReferences();
		GameObject modal = displayModal(GetModalPrefab(activityModal), string.Empty, 1, true, false);
		modal.name = "ActivityModal";
		Transform tabsPanel = modal.transform.Find("TabsPanel");
		tabsPanel.Find("NewsButton").GetComponent<Button>().onClick.AddListener(() => ShowFixtureListPanel(0, replayArena));
		tabsPanel.Find("DailyLoginsButton").GetComponent<Button>().onClick.AddListener(() => ShowFixtureListPanel(1, replayArena));
		tabsPanel.Find("ReplaysButton").GetComponent<Button>().onClick.AddListener(() => ShowFixtureListPanel(3, replayArena));
		ShowFixtureListPanel(1, replayArena);
	}

	/// <summary>
	/// The activity modal opened on the news tab (also the "updates" button).
	/// </summary>
	public void ShowIntroModal(bool firstShow)
	{
		createDailyLoginModal();
		ShowFixtureListPanel(0, replayArena);
	}

	/// <summary>
	/// The TV: replays of fixtures in the club's arena.
	/// </summary>
	public void ShowFriendsAreaModal()
	{
		FindReferences();
		GameObject modal = displayModal(GetModalPrefab(tvModal), string.Empty, 1, true, false);
		modal.name = "TVModal";
		replayArena = Util.GetArenaLevel(gm.gameData.clubData.gamePoints);
		if (tvFixtureData == null) {
			GetTVFixtureListData();
		}
		ShowTVFixtureListPanel(replayArena);
	}

	/// <summary>
	/// The social leaderboards (friends, search, challenge tabs), drawn by Clan.
	/// </summary>
	public void ShowLeaderboardModal()
	{
		FindReferences();
		GameObject modal = displayModal(GetModalPrefab(friendsModal), Translation.GetText("leaderboards"), 1, true, false);
		modal.name = "FriendsModal";
		Transform tabsPanel = modal.transform.Find("TabsPanel");
		tabsPanel.Find("FriendsButton").GetComponent<Button>().onClick.AddListener(() => clan.DrawFacebookLeaderboard(0));
		tabsPanel.Find("SearchTabButton").GetComponent<Button>().onClick.AddListener(() => clan.DrawFacebookLeaderboard(1));
		tabsPanel.Find("ChallengeButton").GetComponent<Button>().onClick.AddListener(() => clan.DrawFacebookLeaderboard(2));
		clan.DrawFacebookLeaderboard(0);
	}

	/// <summary>
	/// Picking a badge for a new clan (create) or for the own clan's settings.
	/// </summary>
	public void ShowClanBadgeModal(bool create)
	{
		FindReferences();
		GameObject modal = displayModal(GetModalPrefab(clanBadgeModal), Translation.GetText("badge"), 2, false, false);
		Transform panel = modal.transform.Find("BottomPanel/ScrollView/BadgesPanel");
		Transform template = panel.Find("BadgeButton");
		Sprite[] badges = GameObject.Find("MenuGlobals").GetComponent<ClanImageController>().clanBadges;
		// Badge 0 is the "no club" badge and is not offered.
		for (int i = 1; i < badges.Length; i++) {
			GameObject button = Instantiate(template.gameObject, panel, false);
			button.name = "Badge" + i;
			button.GetComponent<Image>().sprite = badges[i];
			int badgeID = i;
			button.GetComponent<Button>().onClick.AddListener(() => {
				if (create) {
					clan.createClanBadge = badgeID;
					LoadClanBadge(badgeID, GameObject.Find("ClubsScreen").transform.Find("Club-NotInClubScreen/Club-CreateClub/Club-BadgeImage"));
				} else {
					clan.settingsClanbadge = badgeID;
					LoadClanBadge(badgeID, GameObject.Find("ClanSettingsPanel").transform.Find("Club-BadgeImage"));
				}
				closeModal();
			});
		}
		template.gameObject.SetActive(false);
	}

	public void ShowClanHomeKitModal(bool create)
	{
		FindReferences();
		GameObject modal = displayModal(GetModalPrefab(clanHomeKitModal), Translation.GetText("home-kit"), 2, false, false);
		Transform panel = modal.transform.Find("BottomPanel/ScrollView/KitsPanel");
		Transform template = panel.Find("KitButton");
		for (int i = 0; i < clan.clanHomeKits.Length; i++) {
			GameObject button = Instantiate(template.gameObject, panel, false);
			button.name = "Kit" + i;
			button.GetComponent<Image>().sprite = clan.clanHomeKits[i];
			int kitID = i;
			button.GetComponent<Button>().onClick.AddListener(() => {
				if (create) {
					clan.createClanKit = kitID;
					GameObject.Find("ClubsScreen").transform.Find("Club-NotInClubScreen/Club-CreateClub/Club-HomeShirtImage").GetComponent<Image>().sprite = clan.clanHomeKits[kitID];
				} else {
					clan.settingsClankit = kitID;
					GameObject.Find("ClanSettingsPanel").transform.Find("Club-HomeShirtImage").GetComponent<Image>().sprite = clan.clanHomeKits[kitID];
				}
				closeModal();
			});
		}
		template.gameObject.SetActive(false);
	}

	/// <summary>
	/// Picking a country (an index into Clan.clanCountries) for the clan search, a new clan, or
	/// the own clan's settings; the pick is shown on the button that opened the list.
	/// </summary>
	public void ShowClanCountriesModal(bool search, bool create, bool stacked)
	{
		FindReferences();
		GameObject modal = displayModal(GetModalPrefab(clanCountriesModal), Translation.GetText("location"), stacked ? 2 : 1, false, false);
		Transform panel = modal.transform.Find("BottomPanel/ScrollView/CountriesPanel");
		Transform template = panel.Find("CountryButton");
		for (int i = 0; i < clan.clanCountries.Count; i++) {
			GameObject button = Instantiate(template.gameObject, panel, false);
			button.name = "Country" + i;
			string countryName = Translation.GetText("cn-" + clan.clanCountries[i]);
			button.GetComponentInChildren<Text>().text = countryName;
			int countryCode = i;
			button.GetComponent<Button>().onClick.AddListener(() => {
				if (search) {
					clan.searchClanCountryCode = countryCode;
					clan.searchPanel.transform.Find("AdvancedSearchOptions/SelectLocationBtn").GetComponentInChildren<Text>().text = countryName;
				} else if (create) {
					clan.createClanCountry = countryCode;
					GameObject.Find("ClubsScreen").transform.Find("Club-NotInClubScreen/Club-CreateClub/Club-LocationSelected").GetComponentInChildren<Text>().text = countryName;
				} else {
					clan.settingsClanCountryCode = countryCode;
					GameObject.Find("ClanSettingsPanel").transform.Find("Club-LocationSelected").GetComponentInChildren<Text>().text = countryName;
				}
				closeModal();
			});
		}
		template.gameObject.SetActive(false);
	}

	/// <summary>
	/// The club's kits (gameData.clubKits) as rows "VisualRow" + kit id in the ChooseKitRows
	/// contents (index 13), each with its hitbox "HitboxRow" + kit id; KitImageController fills
	/// the three kit slots and handles the picks.
	/// </summary>
	public void ShowChooseKitModal()
	{
		FindReferences();
		GameObject modal = displayModal(GetModalPrefab(chooseKitModal), Translation.GetText("kits"), 1, true, false);
		KitImageController kits = GameObject.Find("MenuGlobals").GetComponent<KitImageController>();
		kits.InitialiseKitSelection();

		GameObject scrollViewGO = modal.transform.Find("BottomPanel/ScrollView").gameObject;
		GameObject contents = modalContentManager.GetModalContents(13, scrollViewGO.GetComponent<RectTransform>().sizeDelta.y / 2);
		StartCoroutine(SetupModalScrollArea(contents, scrollViewGO, 13));
		Transform hitboxes = scrollViewGO.transform.Find("ModalHitboxes");
		GameObject hitboxTemplate = hitboxes.Find("RowHitBox").gameObject;
		DestroyOldModalRows(hitboxes, hitboxTemplate);
		RectTransform rowTemplate = contents.transform.GetChild(0) as RectTransform;
		for (int i = 0; i < gm.gameData.clubKits.Length; i++) {
			int kitID = gm.gameData.clubKits[i];
			GameObject row = GenerateVisualRow(contents, kitID, 0);
			GameObject hitbox = GenerateHitboxRow(hitboxes, kitID);
			// Kit ids are not consecutive, so the rows are placed by their order in the list.
			Vector2 position = rowTemplate.anchoredPosition - new Vector2(0f, rowTemplate.rect.height * i);
			row.GetComponent<RectTransform>().anchoredPosition = position;
			hitbox.GetComponent<RectTransform>().anchoredPosition = position;
			kits.LoadKitImage(kitID, row.transform.Find("Image"));
			hitbox.GetComponent<Button>().onClick.AddListener(() => kits.SelectKit(kitID));
		}
		rowTemplate.gameObject.SetActive(false);
		hitboxTemplate.SetActive(false);
		kits.DrawKitSlots();
		kits.StartKitSelect(-1);
	}

	/// <summary>
	/// Buying a kit for coinAmount credits. The button stays on the modal: GameManager.BuyKit
	/// clears it and BuyKitCallback turns it into "select" once the kit is bought.
	/// </summary>
	public void ShowBuyKitModal(int kitID, int coinAmount)
	{
		FindReferences();
		GameObject modal = displayModal(GetModalPrefab(buyKitModal), Translation.GetText("kits"), 1, true, false);
		Transform bottomPanel = modal.transform.Find("BottomPanel");
		GameObject.Find("MenuGlobals").GetComponent<KitImageController>().LoadKitImage(kitID, bottomPanel.Find("KitImage"));
		Transform buyKit = bottomPanel.Find("BuyKit");
		buyKit.Find("KitPrice").GetComponent<Text>().text = coinAmount.ToString();
		buyKit.Find("SelectKit").gameObject.SetActive(false);
		buyKit.Find("BuyKitButton").GetComponent<Button>().onClick.AddListener(() => gm.BuyKit(kitID, coinAmount));
	}

	/// <summary>
	/// Asking clan mates for cards: one button per own player; the request goes through Clan.
	/// </summary>
	public void showRequestPlayersModal()
	{
		FindReferences();
		GameObject modal = displayModal(GetModalPrefab(requestPlayersModal), Translation.GetText("donation-request"), 1, true, false);
		Transform panel = modal.transform.Find("BottomPanel/ScrollView/PlayersPanel");
		Transform template = panel.Find("PlayerButton");
		foreach (PlayerData player in gm.gameData.playerData) {
			GameObject button = Instantiate(template.gameObject, panel, false);
			button.name = "Player" + player.playerDataID;
			button.GetComponentInChildren<Text>().text = gm.getPlayerName(player.playerDataID);
			string pid = player.playerDataID.ToString();
			button.GetComponent<Button>().onClick.AddListener(() => clan.sendPlayerRequestMessage(pid));
		}
		template.gameObject.SetActive(false);
	}

	/// <summary>
	/// Changing the club name; the price comes from settingsData, Settings sends the request.
	/// </summary>
	public void ShowChangeNameModal(GameObject parentModal)
	{
		FindReferences();
		GameObject modal = displayModal(GetModalPrefab(changeNameModal), Translation.GetText("settings-change-name"), parentModal == null ? 1 : 2, true, false);
		InputField nameInput = modal.transform.Find("BottomPanel/NameInput").GetComponent<InputField>();
		nameInput.text = gm.gameData.clubData.clubName;
		// The first change is free; later ones cost changeNamePrice credits.
		int price = gm.gameData.clubData.changeNameCounter == 0 ? 0 : changeNamePrice;
		Transform saveButton = modal.transform.Find("BottomPanel/SaveButton");
		saveButton.Find("AmountText").GetComponent<Text>().text = price.ToString();
		saveButton.GetComponent<Button>().onClick.AddListener(() => settings.ChangeNameRequest(nameInput.text, price));
	}

	public void showCDKeyModal(GameObject parentModal)
	{
		GameObject modal = displayModal(GetModalPrefab(cdKeyModal), Translation.GetText("CodeKey-Modal-Title"), 2, true, false);
		InputField codeInput = modal.transform.Find("BottomPanel/CodeInput").GetComponent<InputField>();
		modal.transform.Find("BottomPanel/SubmitButton").GetComponent<Button>().onClick.AddListener(() => settings.ClaimRedeemCode(codeInput.text));
	}

	/// <summary>
	/// One button per available language; picking one saves it and reloads (Translation).
	/// </summary>
	public void showLanguagesModal()
	{
		GameObject modal = displayModal(GetModalPrefab(languagesModal), Translation.GetText("settings-language"), 2, true, false);
		Transform panel = modal.transform.Find("BottomPanel/ScrollView/LanguagesPanel");
		Transform template = panel.Find("LanguageButton");
		foreach (string language in Translation.GetAvailableLanguages()) {
			GameObject button = Instantiate(template.gameObject, panel, false);
			button.name = language;
			button.GetComponentInChildren<Text>().text = language;
			string chosen = language;
			button.GetComponent<Button>().onClick.AddListener(() => FindObjectOfType<Translation>().UpdateLanguage(chosen, chosen));
		}
		template.gameObject.SetActive(false);
	}


	void HostFriendly(int arenaLevel, bool directRequest, int requestedId = 0)
	{
		GameManager gm = GameObject.Find ("GameManager").GetComponent<GameManager>();
		string message = string.Empty;
		GameObject messageContainer = GameObject.Find ("FriendlyModalMessage");
		if (messageContainer != null) {
			message = messageContainer.transform.Find ("Text").GetComponent<Text> ().text;
		}
			
		int betAmount = 0;
		// The fee applies only while the bet panel is shown. When it is hidden the match is hosted
		// free, whatever index is selected.
		if (betPanel.activeInHierarchy) {
            betAmount = betAmounts[selectedBetAmountIndex];
		}


            // A fee of zero always passes, so a free friendly never needs cash. Otherwise the fee
            // must not exceed the club's cash; 500 against 500 cash is allowed.
            if (betAmount == 0 || betAmount <= gm.gameData.clubData.cash) {

			if (directRequest) {
				SendDirectFriendlyRequest (requestedId, betAmount);
			} else {
				// Club-wide friendlies go through Clan and then switch to screen 1. Direct
				// requests keep the modal open and show the loading panel instead.
				GameObject clubGo = GameObject.Find ("Clan");
				Clan club = clubGo.GetComponent<Clan> ();
				club.HostFriendlyGame (selectedFriendlyArena, message, betAmount);
				closeModal ();
				if (GameObject.Find ("ScreenScroller").GetComponent<ScreenController> ().currentScreen != ScreenController.Screen.Club) {
					GameObject.Find ("ScreenScroller").GetComponent<ScreenController> ().MoveToScreen (ScreenController.Screen.Club);
				}
			}

		} else {
			string title = Translation.GetText("not-enough-cash");
			string message2 = Translation.GetText("youre-out-of-cash-message");
			string positiveButtonMessage = Translation.GetText("go-to-shop");

			showNoCreditsModal(title, message2, positiveButtonMessage); 
		} 
	}

	private void SendDirectFriendlyRequest(int requestedId, int betAmount) {
		friendlyRequestedCid = requestedId;

		// The arena and fee controls are hidden so they can't be changed while the request is
		// pending.
		GameObject.Find ("FriendlyModal(Clone)").transform.Find ("BottomPanel").gameObject.SetActive(false);
		GameObject.Find ("FriendlyModal(Clone)").transform.Find ("InfoText").gameObject.SetActive(false);
		GameObject.Find ("FriendlyModal(Clone)").transform.Find ("FriendlyModalArenaLevelText").gameObject.SetActive(false);
		friendlyModalLoadingPanel.SetActive (true);
		// A listener is added on every call and never removed. Each extra call adds another
		// cancel-and-close handler to the same button.
		friendlyModalLoadingPanel.transform.Find ("LoadingCancelButton").GetComponent<Button> ().onClick.AddListener(delegate {CancelDirectFriendlyGame();closeModal();});

		friendlyModalLoadingPanel.transform.Find ("LoadingCancelButton").GetComponentInChildren<Text>().text = Translation.GetText("j-cancel");
		friendlyModalLoadingPanel.transform.Find ("Text").GetComponent<Text> ().text = Translation.GetText("loading");

        PhotonMultiplayer multiplayer = GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>();
        multiplayer.HostFriendlyGame(selectedFriendlyArena, string.Empty, betAmount, FriendlyGameType.Direct, requestedId);
	}

	void SendDirectFriendlyRequestCallback(UnityWebRequest response)
	{

	}

	void RejectDirectFriendlyGame() {
		PhotonMultiplayer multiplayer = GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>();

		// With no requester id (zero or less), no reject is posted.
		if (friendlyRequesterCid > 0) {
			AjaxRequest request  = this.gameObject.AddComponent<AjaxRequest>();
			Dictionary<string, string> args = new Dictionary<string, string> ();
			args.Add ("postaction", "rejectDirectFriendly");
			args.Add ("requesterCid", friendlyRequesterCid.ToString());

            request.Post(args, CancelDirectFriendlyGameCallback);

		}
	}

	void CancelDirectFriendlyGame() {


		PhotonMultiplayer multiplayer = GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>();

		// Only a direct friendly has a server-side request to withdraw. For any other game type
		// this does nothing, not even the Photon cancel.
		if (multiplayer.FriendlyGameType == FriendlyGameType.Direct) {
			// The server is told only when a target club id was set (greater than zero). The
			// Photon game is cancelled either way.
			if (friendlyRequestedCid > 0) {
				AjaxRequest request  = this.gameObject.AddComponent<AjaxRequest>();
				Dictionary<string, string> args = new Dictionary<string, string> ();
				args.Add ("postaction", "cancelDirectFriendly");
				args.Add ("requestedCid", friendlyRequestedCid.ToString());

                request.Post(args, CancelDirectFriendlyGameCallback);

			}
			multiplayer.CancelFriendlyGame();
		}
	}

	void CancelDirectFriendlyGameCallback(UnityWebRequest response) {

	}

	/// <summary>
	/// The index is clamped to 0..Count-1 and doesn't wrap. At either end the same amount is shown
	/// again.
	/// </summary>
	void SelectNextFriendlyBetAmount(bool previous) {
		if (previous) {
			if (selectedBetAmountIndex > 0) {                
                selectedBetAmountIndex--;
            }
            
        } else {
            if (selectedBetAmountIndex < betAmounts.Count-1) {                
                selectedBetAmountIndex++;
            }
		}

        SelectBetAmount(selectedBetAmountIndex);
	}

	void SelectBetAmount(int index) {
        int betAmount = betAmounts[index];        

        betPanel.transform.Find("Text").GetComponent<Text>().text = Translation.GetText("entry-fee") + ": " + betAmount.ToString();
	}
		
	void SelectFriendlyArena(int level) {
		string arenaName = Util.GetArenaName(level);
		string arenaLevel = Util.GetArenaLevelName(level);
		GameObject.Find ("OverlayCanvas/ModalPanel(Clone)/FriendlyModal(Clone)/BottomPanel/FriendlyModalArenaName").GetComponentInChildren<Text>().text = arenaName;
		GameObject.Find ("OverlayCanvas/ModalPanel(Clone)/FriendlyModal(Clone)/FriendlyModalArenaLevelText").GetComponentInChildren<Text>().text = arenaLevel;
		// The arena is stored only after both labels are set, so HostFriendly sends the arena that
		// is shown.
		selectedFriendlyArena = level;
	}

	/// <summary>
	/// The arena wraps between 1 and the level reached from gamePoints. For example, with level 4,
	/// next from 4 gives 1 and previous from 1 gives 4.
	/// </summary>
	void SelectNextFriendlyArena(bool previousArena) {
		GameObject gameManagerGo = GameObject.Find ("GameManager");
		GameManager gameManager = gameManagerGo.GetComponent<GameManager> ();

		int arenaLevel = Util.GetArenaLevel (gameManager.gameData.clubData.gamePoints);
		if (previousArena) {
			if (selectedFriendlyArena == 1) {
				selectedFriendlyArena = arenaLevel;
			} else {
				selectedFriendlyArena--;
			}
		} else {
			if (selectedFriendlyArena == arenaLevel) {
				selectedFriendlyArena = 1;
			} else {
				selectedFriendlyArena++;
			}
		}
		SelectFriendlyArena (selectedFriendlyArena);
	}

	void PlayReplay(int index) {
		PhotonMultiplayer multiplayer = GameObject.Find ("Multiplayer").GetComponent<PhotonMultiplayer> ();

		// The index must be within fixtureData. It selects the fixture whose ParsedFixtureID and
		// RoomID are replayed.
		multiplayer.PlayReplay (gm.gameData.fixtureData [index].ParsedFixtureID,gm.gameData.fixtureData[index].RoomID);
	}
		
	/// <summary>
	/// Tries the app deep link first, then waits one second. If the app opened, OnApplicationPause
	/// sets leftApp while the game is paused. If it is still false, the browser page is opened
	/// instead.
	/// </summary>
	IEnumerator OpenFacebookPage(){
		Util.DebugLog ("OpenFacebookPage ");

		if (Util.IsGameLevelOnePublished ()) {
			Application.OpenURL ("fb://page/100000000000001");
		} else {
			Application.OpenURL("fb://page/100000000000002");
		}
		// The wait has to be long enough for the OS to pause the game when it switches to the app.
		// A slower switch would also open the browser page.
		yield return new WaitForSeconds(1);
        
        if (leftApp) { // Facebook app is open
            Util.DebugLog ("leftApp == true ");
			leftApp = false;
		} else { // Facebook app is not installed
            Util.DebugLog ("leftApp == false ");
			if (Util.IsGameLevelOnePublished()) {				
				Application.OpenURL("https://www.facebook.com/examplepageone/");
			} else {				
				Application.OpenURL("https://www.facebook.com/examplepagetwo");
			}            
        }
	}

    /// <summary>
    /// Any pause sets this flag, not only one caused by a deep link. The Open*Page coroutines read
    /// it after their one-second wait and reset it to false. A link the app was opened by is
    /// handled here, once the game is back in front (DeepLinking keeps one it cannot handle yet).
    /// </summary>
    void OnApplicationPause()
    {
        leftApp = true;
        DeepLinking.HandleDeepLinks();
    }

	IEnumerator OpenTwitterPage(){
		Application.OpenURL("twitter://user?screen_name=examplepagethree");
        yield return new WaitForSeconds(1);
        if (leftApp)
        {
            leftApp = false;
        }
        else
        {
            Application.OpenURL("https://www.twitter.com/examplepagethree");
        }
    }

	IEnumerator OpenInstagramPage(){
        if (Util.IsGameLevelOnePublished()){
		    Application.OpenURL("instagram://user?username=examplepageone");
        }else{
            Application.OpenURL("instagram://user?username=examplepagetwo");
        }
        yield return new WaitForSeconds(1);
        if (leftApp) { // Instagram app is open
            Util.DebugLog("leftApp == true ");
            leftApp = false;
        } else { // Instagram app is not installed
            Util.DebugLog("leftApp == false ");
			if (Util.IsGameLevelOnePublished()) {				
                Application.OpenURL("https://www.instagram.com/examplepageone");
            } else {				
                Application.OpenURL("https://www.instagram.com/examplepagetwo/");
            }  
		}
	}

	public void OpenYoutubePage(){
		Application.OpenURL ("https://www.youtube.com/channel/UCexamplechannel0000000/featured");
	}

	public void OpenPage(string VideoUrl) {
		Application.OpenURL (VideoUrl);
	
	}


}
