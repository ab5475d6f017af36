/*
 * Animates a five-tab Unity navigation bar in which the selected tab is twice as wide as the
 * others and a highlight panel slides beneath it. Start caches the toggles, image layers, sprites
 * and icons by child order. The first Update finds the GameManager and calls SetupTabs(0), which
 * lays out the tabs, wires each toggle to SelectTab and starts the first transition. SelectTab
 * records the target index, resets the timers t1 and t2 and moves the screen scroller. Later
 * frames run UpdateTabPositions until the transition ends, and UpdateBackgroundSlider every frame;
 * MoveSliderManually and StopMovingSliderManually let a caller drag the highlight directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuNavBar : MonoBehaviour
{
	private RectTransform navBarCanvas;
	private Toggle[] navBarToggles;
	private RectTransform[] navBarImages;
	private bool transitionRequired;
	/// <summary>
	/// Array index (0 to 4) of the tab currently drawn wide; newTab is the index a transition heads
	/// toward, and the two are equal once it finishes.
	/// </summary>
	private int selectedTab;
	private int newTab;
	private bool runOnlyOnce = true;
	private SpriteRenderer[] barSprites;
	private RectTransform[] barIcons;
	/// <summary>
	/// Icon localScale values for an unselected and a selected tab; UpdateTabPositions lerps
	/// between them.
	/// </summary>
	private float smallSize = 20.9f;
	private float largeSize = 39.05f;
	private const int TAB_COUNT = 5;
	/// <summary>
	/// Width of the selected tab, set to twice elementWidth by SetupTabs.
	/// </summary>
	private float targetWidth;
	private float elementWidth;
	/// <summary>
	/// Progress of the tab animation (t1) and of the highlight slide (t2); each grows by deltaTime
	/// / animateTime per frame, so a transition lasts about 0.2 seconds, and Mathf.Lerp clamps any
	/// overshoot past 1.
	/// </summary>
	private float t1;
	private float t2;
	private float animateTime = 0.2f;
	private RectTransform bluePanel;
	private float bluePanelSnapToPos;
	/// <summary>
	/// Start x of the highlight slide, used as the lerp origin in UpdateBackgroundSlider.
	/// </summary>
	private float bluePanelCurrentPos;
	/// <summary>
	/// While true, UpdateBackgroundSlider leaves the panel where MoveSliderManually put it.
	/// </summary>
	private bool bluePanelOverride = false;
	/// <summary>
	/// True until the first transition finishes, so the sizing block in UpdateTabPositions runs
	/// even though selectedTab equals newTab at that point.
	/// </summary>
	private bool initialSetup=true;
	GameManager gm;

	void Start(){
		navBarCanvas = GetComponent<RectTransform>();
		navBarToggles = GetComponentsInChildren<Toggle>();
		navBarImages = new RectTransform[TAB_COUNT];
		barSprites=new SpriteRenderer[TAB_COUNT];
		barIcons=new RectTransform[TAB_COUNT];
		Transform imageLayer=transform.Find("NavImageLayer");
		// Names are in the same order as the toggles and the NavImageLayer children, so index i of
		// every array refers to the same tab; at least TAB_COUNT of each are required.
		string[] iconLens={"ShopSprite","SquadSprite", "MainSprite","ClubSprite","TVSprite"};
		for(int i=0;i<TAB_COUNT;i++){
			navBarImages[i]=imageLayer.GetChild(i).GetComponent<RectTransform>();
			barSprites[i]=navBarToggles[i].transform.GetChild(0).GetComponent<SpriteRenderer>();
			barIcons[i]=navBarImages[i].Find(iconLens[i]).GetComponent<RectTransform>();
		}
	}

	// Update is called once per frame
	void Update () {
		// Setup is deferred to the first frame, after Start has filled the arrays it reads.
		if (runOnlyOnce == true) {
			gm = GameObject.Find ("GameManager").GetComponent<GameManager> ();
			SetupTabs (0);
			runOnlyOnce = false;
		} else {
			if (transitionRequired == true) {
				UpdateTabPositions();
			}
			
			UpdateBackgroundSlider ();
		}
	}

	private void SetupTabs(int tab){
		// Tab offsets run from -2 to 2 with 0 as the middle tab, so adding 2 gives the array
		// index; SetupTabs(0) selects index 2.
		int arrayPos = tab + 2;
		int len = navBarToggles.Length;
		float navBarWidth = navBarCanvas.rect.width;

		// The selected tab takes two slots, so five tabs share six slots; a 600-wide bar gives
		// elementWidth 100 and tabs at x 0, 100, 200 (width 200), 400, 500.
		elementWidth = navBarWidth / (len + 1);
		
		RectTransform rect, imgRect;
		
		int pos = -2;
		for (int i = 0; i < len; i++) {
			rect = navBarToggles [i].GetComponent<RectTransform> ();
			imgRect = navBarImages [i];

			// Copies for the closure, so each listener keeps its own index and offset rather than
			// the loop variables; pos equals i - 2.
			int tempValX = i;
			int tempValY = pos;
			navBarToggles [i].onValueChanged.AddListener (delegate(bool value) {
				// Clicks are ignored while a transition is running.
				if(value==true && transitionRequired==false){
					SelectTab(tempValX, tempValY, true);
				}
			});

			switch (i){
			case 0:
				imgRect.Find ("TitleText").GetComponent<Text>().text = Translation.GetText("string-shop").ToUpper();
				break;
			case 1:
				imgRect.Find ("TitleText").GetComponent<Text>().text = Translation.GetText("string-squad").ToUpper();
				break;
			case 2:
				imgRect.Find ("TitleText").GetComponent<Text>().text = Translation.GetText("string-play-match").ToUpper();
				break;
			case 3:
				imgRect.Find ("TitleText").GetComponent<Text>().text = Translation.GetText("social").ToUpper();
				break;
			case 4:
				imgRect.Find ("TitleText").GetComponent<Text>().text = Translation.GetText("tournaments").ToUpper();
				break;
			}
			if (arrayPos == i) {
				rect.sizeDelta = new Vector2 (elementWidth * 2f, rect.rect.height);
				imgRect.sizeDelta = new Vector2 (elementWidth * 2f, imgRect.rect.height);
			} else {
				float navBarHeight=navBarCanvas.rect.height;
				rect.sizeDelta = new Vector2 (elementWidth , navBarHeight);
				imgRect.sizeDelta = new Vector2 (elementWidth, navBarHeight);
			}
			// Tabs right of the selected one are pushed one extra slot to make room for its double
			// width.
			if (arrayPos < i) {
				rect.anchoredPosition = new Vector2 (elementWidth * (i) + elementWidth, 0f);
				imgRect.anchoredPosition = new Vector2 (elementWidth * (i) + elementWidth, 0f);
			} else {
				rect.anchoredPosition = new Vector2 (elementWidth * i, 0f);
				imgRect.anchoredPosition = new Vector2 (elementWidth * i, 0f);
			}
			pos++;
			
		}
		
		bluePanel = transform.Find ("HighlightedState").GetComponent<RectTransform> ();
		bluePanel.sizeDelta = new Vector2 (elementWidth * 2f, bluePanel.rect.height);
		// Panel x is one slot past the selected tab's index: 300 for index 2 in the example above.
		bluePanel.anchoredPosition = new Vector2 ((arrayPos + 1) * elementWidth, 0f);
		
		targetWidth = elementWidth * 2f;
		selectedTab = arrayPos;
		// Sets newTab to arrayPos, the same index as selectedTab, so the first UpdateTabPositions
		// pass relies on initialSetup to size the tabs.
		SelectTab (arrayPos, tab,true);
	}
	
	/// <summary>
	/// arrayPos is the target index and tab the matching -2..2 offset used by the screen scroller
	/// and the shop and club checks; callers here pass tab as arrayPos - 2, so the transition block
	/// runs for them.
	/// </summary>
	public void SelectTab(int arrayPos, int tab, bool fullSetup){
		newTab = arrayPos;

		if (newTab != tab) {
			transitionRequired = true;
			t1 = 0f;
			t2 = 0f;
			navBarToggles = GetComponentsInChildren<Toggle> ();

			if (fullSetup == true) {
				ScreenController screenController = GameObject.Find ("ScreenScroller").GetComponentInChildren<ScreenController> ();
				screenController.RepositionAdjacentScreens ();
				screenController.screenVerticalVelocity = 0;
				screenController.MoveToScreen (tab);
			}
			// The slide starts from the panel's resting x for the old tab, not from wherever it is
			// currently drawn.
			bluePanelCurrentPos = (selectedTab+1)*elementWidth;

			// if user pressed on shop button
			if(tab==-2){
				GameObject NavBar=GameObject.Find("NavigationBarSlide");
				GameObject shopNotifImg=NavBar.transform.Find("NavImageLayer").transform.Find("ShopImage").transform
					.Find("ShopNotificationImage").gameObject;

				shopNotifImg.SetActive(false);
						
				GameObject BlobImg=NavBar.transform.Find("NavImageLayer").transform.Find("ShopImage").transform
					.Find("ShopNotificationBlob").gameObject;
				BlobImg.SetActive(false);
			}

			if(tab==1){ // if user pressed on club button
				GameObject.Find("Clan").GetComponent<Clan>().timeSinceLastMessageUpdate=60f;
				
				GameObject NavBar=GameObject.Find("NavigationBarSlide");
				GameObject notifImg=NavBar.transform.Find("NavImageLayer").transform.Find("ClubImage").transform
					.Find("MsgNotificationImage").gameObject;

				GameObject clubOverlay=GameObject.Find ("OverlayCanvas").transform.Find ("ClubOverlay").gameObject;
				GameObject clubMessageBar=clubOverlay.transform.Find("Club-MessageBar").gameObject;

				// The message notification blob is passed true only when the club overlay and its
				// donate button are both active.
				if (clubOverlay.activeSelf && clubMessageBar.transform.Find("Club-DonateButton").gameObject.activeSelf ) {
					gm.UpdateClanMessageNotificationBlob(true, 0);
				} else {
					gm.UpdateClanMessageNotificationBlob(false, 0);
				}

				if(GameManager.instance.gameData.facebookIncentiveData.acceptedInvites.requestID.Count>0){
					GameObject.Find("Clan").GetComponent<Clan>().UpdateMsgNotificationImageForFacebook();
				}

				HideJoinClubSpeechBubble ();
			}
		}
	}

	private void HideJoinClubSpeechBubble(){
		GameData gameData = gm.gameData;
		// The join prompt is hidden only when clanID is 0; otherwise nothing changes.
		if (gameData.clanData.clanID == 0) {
			GameObject NavBar=GameObject.Find("NavigationBarSlide");
			GameObject speechSprite=NavBar.transform.Find("NavImageLayer").transform.Find("ClubImage").transform
				.Find("JoinNotificationImage").gameObject;
			speechSprite.SetActive(false);
		}
	}
	

	
	private void UpdateTabPositions(){
		
		int len = navBarToggles.Length;
		float navBarWidth = navBarCanvas.rect.width;
		float navBarHeight = navBarCanvas.rect.height;
		float imageOffsetY = 5f;
		
		// Recomputed each frame so the layout follows changes in bar width.
		elementWidth = navBarWidth / (len + 1);
		for (int i = 0; i < len; i++) {
			RectTransform rect = navBarToggles [i].GetComponent<RectTransform> ();
			SpriteRenderer spRenderer=barSprites[i];
			RectTransform imgIconRectTransform=barIcons[i];
			RectTransform imgRect = navBarImages [i];


			// Moving left: tabs after the new index up to the old one slide from i*elementWidth to
			// one slot further right, opening space for the new wide tab.
			if (newTab < selectedTab && i>newTab && i<=selectedTab) {
				rect.anchoredPosition = new Vector2 (elementWidth *(i) + Mathf.Lerp (0, elementWidth, t1),0f);
				imgRect.anchoredPosition = new Vector2 (elementWidth *(i) + Mathf.Lerp (0, elementWidth, t1),0f);
			}
			
			// Moving right: tabs after the old index up to the new one slide back from the shifted
			// position to i*elementWidth as the old wide tab shrinks.
			if (newTab > selectedTab && i>selectedTab && i<=newTab) {
				rect.anchoredPosition = new Vector2 (elementWidth *(i) + Mathf.Lerp (elementWidth, 0, t1),0f);
				imgRect.anchoredPosition = new Vector2 (elementWidth *(i) + Mathf.Lerp (elementWidth, 0, t1),0f);
			}
			
			if (newTab != selectedTab || initialSetup==true) {
				// The old tab shrinks to one slot, its icon scales down, its raised image drops
				// back and its title and arrows are hidden at once.
				if (i == selectedTab) {
					rect.sizeDelta = new Vector2 (Mathf.Lerp (targetWidth, elementWidth, t1), navBarHeight);
					spRenderer.size = new Vector2(Mathf.Lerp (targetWidth, elementWidth, t1), navBarHeight);
					imgIconRectTransform.localScale = new Vector3(Mathf.Lerp (largeSize, smallSize , t1),Mathf.Lerp (largeSize, smallSize , t1),1f);
					imgRect.sizeDelta = new Vector2 (Mathf.Lerp (targetWidth - imageOffsetY * 2, elementWidth, t1), Mathf.Lerp (navBarHeight+navBarHeight/2, navBarHeight , t1));
					imgRect.anchoredPosition = new Vector2 (Mathf.Lerp (rect.anchoredPosition.x + imageOffsetY, rect.anchoredPosition.x, t1), Mathf.Lerp (12f,0, t1));
					imgRect.Find ("TitleText").GetComponent<CanvasGroup>().alpha = 0;

					if(imgRect.Find ("ArrowLeftImage")!=null){
						imgRect.Find ("ArrowLeftImage").GetComponent<CanvasGroup>().alpha=0;
						imgRect.Find ("ArrowLeftImage").GetComponent<FadeableLayer>().SetFadeAmount(0);
					}
					if(imgRect.Find ("ArrowRightImage")!=null){
						imgRect.Find ("ArrowRightImage").GetComponent<CanvasGroup>().alpha=0;
						imgRect.Find ("ArrowRightImage").GetComponent<FadeableLayer>().SetFadeAmount(0);
					}
					
				}
				
				// The new tab grows with the reverse lerps; during initial setup both blocks hit
				// the same index and this one runs second, so the tab ends wide.
				if (i == newTab) {
					rect.sizeDelta = new Vector2 (Mathf.Lerp (elementWidth, targetWidth, t1), navBarHeight);
					spRenderer.size = new Vector2(Mathf.Lerp (elementWidth, targetWidth, t1), navBarHeight);
					imgIconRectTransform.localScale = new Vector3(Mathf.Lerp ( smallSize,largeSize, t1),Mathf.Lerp ( smallSize,largeSize, t1),1f);
					// Fully selected, the image is targetWidth minus 10 wide, 1.5 times the bar
					// height, and sits 5 right and 12 up from its tab.
					imgRect.sizeDelta = new Vector2 (Mathf.Lerp (elementWidth, targetWidth - imageOffsetY * 2, t1), Mathf.Lerp (navBarHeight, navBarHeight + navBarHeight / 2, t1));
					imgRect.anchoredPosition = new Vector2 (Mathf.Lerp (rect.anchoredPosition.x, +rect.anchoredPosition.x + imageOffsetY, t1),Mathf.Lerp(0,12f, t1));
					imgRect.Find ("TitleText").GetComponent<CanvasGroup>().alpha = 1;

					if(imgRect.Find ("ArrowLeftImage")!=null){
						imgRect.Find ("ArrowLeftImage").GetComponent<CanvasGroup>().alpha = 1;
						imgRect.Find ("ArrowLeftImage").GetComponent<FadeableLayer>().SetFadeAmount(Mathf.Lerp(0,1,t1));
					}
					if(imgRect.Find ("ArrowRightImage")!=null){
						imgRect.Find ("ArrowRightImage").GetComponent<CanvasGroup>().alpha = 1;
						imgRect.Find ("ArrowRightImage").GetComponent<FadeableLayer>().SetFadeAmount(Mathf.Lerp(0,1,t1));
					}
				}
			}
		}
		
		if (t1 < 1f) {
			t1 += (Time.deltaTime / animateTime);
		}
		
		// The transition ends once the new tab is exactly targetWidth wide, which Mathf.Lerp
		// yields as soon as t1 reaches 1; only then does selectedTab take the new index.
		if (navBarToggles [newTab].GetComponent<RectTransform> ().rect.width == targetWidth) {
			transitionRequired = false;
			selectedTab = newTab;
			if(initialSetup==true){
				initialSetup=false;
			}
		}
	}


	public void MoveSliderManually(float newXPercent){
		bluePanelOverride = true;
		t2 = 1f;
		// Offsets the panel from the selected tab's rest x by a percentage of one slot: 50 moves
		// it half an elementWidth right.
		bluePanel.anchoredPosition = new Vector2 ((selectedTab+1) * elementWidth + elementWidth*(newXPercent/100f) , 0f);
		bluePanelCurrentPos = newXPercent;
	}

	public void StopMovingSliderManually(){
		bluePanelOverride = false;
		// The drawn x becomes the lerp start and t2 restarts, so the panel glides from where it
		// was released to the new tab.
		bluePanelCurrentPos=bluePanel.anchoredPosition.x;
		t2 = 0f;
	}
	
	private void UpdateBackgroundSlider(){
		if (bluePanelOverride == false) {
			// Target x is one slot past the new tab's index, matching the placement in SetupTabs.
			float newPos = (newTab+1) * elementWidth;
			bluePanel.anchoredPosition = new Vector2 (Mathf.Lerp (bluePanelCurrentPos, newPos, t2), 0f);
		}

		if (t2 < 1f) {
			t2 += (Time.deltaTime / animateTime);
		}
	}
}
