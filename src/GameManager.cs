using UnityEngine;
using System;
using System.IO;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using BRITEVEX.Player.PlayerFunctions;

public partial class GameManager : MonoBehaviour {

	private void updateIntTextFieldCoins() {
		if (amountComponentCoins == null) {
			updateAmountAnimationCoins = false;
			return;
		}
		amountComponentCoins.GetComponent<Text>().text = Util.NumberFormatter(Mathf.Round(Mathf.Lerp(amountStartAnimationCoins, amountEndAnimationCoins, tAnimationCoins)));
		if (tAnimationCoins < 1) {
			tAnimationCoins += Time.deltaTime / amountStartTimeCoins;
		} else {
			updateAmountAnimationCoins = false;
		}
	}

	private void updateIntTextField() {
		if (amountComponent == null) {
			updateAmountAnimation = false;
			return;
		}
		amountComponent.GetComponent<Text>().text = Util.NumberFormatter(Mathf.Round(Mathf.Lerp(amountStartAnimation, amountEndAnimation, tAnimation)));
		if (tAnimation < 1) {
			tAnimation += Time.deltaTime / amountStartTime;
		} else {
			updateAmountAnimation = false;
		}
	}

	#region DataPackTextureHandler

	public void createDPTexture(string packName) {

		DPTextureDataList dPTextureDataList = null;

		if (packName == "gd") {

			// Specific to GD
			TextAsset textAsset = Resources.Load<TextAsset>(packName);
 			// The "gd" resource holds two base64 fields separated by a comma, the frame JSON first
 			// and the PNG second, so a third field would be ignored and a missing comma throws on
 			// parts[1].
 			string[] parts = textAsset.text.Split(new[] { ',' });

			string textureString = parts[1];
			byte[] textureData = System.Convert.FromBase64String(textureString);
			// The 1x1 size is a placeholder; LoadImage resizes the texture to the decoded PNG's
			// dimensions.
			dpTextureCombinedDict[packName] = new Texture2D(1, 1);
			dpTextureCombinedDict[packName].LoadImage (textureData); 


			string jsonEncodedString = parts[0];        
			byte[] jsonData = System.Convert.FromBase64String(jsonEncodedString);
			string json = System.Text.Encoding.Default.GetString(jsonData);
			dPTextureDataList = JsonUtility.FromJson<DPTextureDataList>(json);


		} else {
			// Used for Arena Legends, Racing Game, other generated textures
			TextAsset textureAsset = Resources.Load<TextAsset>(packName + ".b64");
			byte[] textureData = System.Convert.FromBase64String(textureAsset.text);
			dpTextureCombinedDict[packName] = new Texture2D(1, 1);
			dpTextureCombinedDict[packName].LoadImage (textureData); 

			TextAsset jsonAsset = Resources.Load<TextAsset>(packName + ".json");
			string json = jsonAsset.text;
			dPTextureDataList = JsonUtility.FromJson<DPTextureDataList>(json);

		}

		// The index is rebuilt each time a pack is loaded, and a duplicate filename in the frame
		// list overwrites the earlier entry.
		dpTextureCombinedIndexDict[packName] = new Dictionary<string,DataPackTextureInfo> ();
		for (int i = 0; i < dPTextureDataList.frames.Length; i++) {

			DPTextureData dPTexData = dPTextureDataList.frames[i];

			dpTextureCombinedIndexDict[packName][dPTexData.filename] = new DataPackTextureInfo {
				fileName = dPTexData.filename,
				h = dPTexData.frame.h,
				w = dPTexData.frame.w,
				x = dPTexData.frame.x,
				y = dPTexData.frame.y
			};
		}

	}


	public Sprite getSpriteFromDPTexture(string packName, string fileName) {

		Sprite sprite = null;

		// Throws if packName was never passed to createDPTexture, since the outer dictionary is
		// indexed directly; an unknown fileName only yields a null sprite.
		if (dpTextureCombinedIndexDict[packName].ContainsKey(fileName)) {

			DataPackTextureInfo tInfo = dpTextureCombinedIndexDict[packName][fileName];

			// Frame coordinates are measured from the top of the atlas, while Unity textures start
			// at the bottom, so y is flipped as height - y - h. Example: for a 1024-high atlas and
			// a frame at y=100, h=200, the rect starts at 724. The pivot is the bottom-left
			// corner.
			sprite = Sprite.Create(dpTextureCombinedDict[packName], new Rect (tInfo.x, dpTextureCombinedDict[packName].height - tInfo.y - tInfo.h, tInfo.w, tInfo.h), new Vector2 (0, 0));  
		} 

		return sprite;

	}

	#endregion



	#region Player Images
	/// <summary>
	/// Gets the player image from URL. 
	/// Param: url - url of player image
	/// Param: go 
	/// Param: isActionImg - is used for the player action images
	/// Param: isBigImg - gets small or big image
	/// Returns: player image
	/// </summary>
	public Texture2D getPlayerImageFromURL(string url, GameObject go = null, bool isActionImg = false, bool isBigImg = false, bool cache = true) {
		string fileName = string.Empty;
		// The cache key is the full URL, with "-big" appended so that the small and big images of
		// one player are kept apart.
		string savedFileName = url;
		if (isBigImg) {
			savedFileName = savedFileName + "-big";
		}
		// An invalid URL leaves fileName empty, so neither action check below matches and the
		// image is requested through UpdateDPImage.
		try {
			System.Uri myUri = new Uri(url);
			fileName = Path.GetFileNameWithoutExtension(myUri.AbsolutePath);
		} catch {
		}


		Texture2D image = null;
		Sprite spriteImage = null;
		// An empty URL returns a fresh 256x256 texture to the caller, but the object is shown the
		// no-player placeholder instead; the sprite built from that texture is not used.
		if (url.Length == 0) {
			image = new Texture2D(256, 256);
			if (go != null) {
				Sprite sprite = Sprite.Create(image, new Rect(new Vector2(0, 0), new Vector2(image.width, image.height)), new Vector2(0.5f, 0.5f));
				if (isActionImg) {
					// show the opponents no action image
					go.GetComponent<SpriteRenderer>().sprite = spriteNoPlayerAction;
				} else {
					go.GetComponent<SpriteRenderer>().sprite = spriteNoPlayer;
				}
			}
		} else if(PlayerFunctions.playerTextures.ContainsKey(savedFileName)) {
			image = PlayerFunctions.playerTextures[savedFileName];
			if (go != null) {
				// find the image component of the object
				Sprite sprite = Sprite.Create(image, new Rect(new Vector2(0, 0), new Vector2(image.width, image.height)), new Vector2(0.5f, 0.5f));
				go.GetComponent<SpriteRenderer>().sprite = sprite;
			}
		} else if(PlayerFunctions.playerSprites.ContainsKey(savedFileName)) {
			spriteImage = PlayerFunctions.playerSprites[savedFileName];
			image = spriteImage.texture;
			if (go != null) {
				// find the image component of the object
				if (go.GetComponent<Image>() != null) {
					go.GetComponent<Image>().sprite = spriteImage;
				} else {
					go.GetComponent<SpriteRenderer>().sprite = spriteImage;
				}
			}
		}  else {

			// Sprite hasn't been loaded before, check whether images are files in resources or downloaded from the server

			bool isDefaultAction = fileName.Contains("Default_Action");
			bool isGemsDuelActionImage = fileName.Contains("-action");

			// Big images take priority over the action checks, so a big action image is always
			// requested through UpdateDPImage.
			if (isBigImg) {
				// position in the array in this case will always be 0
				StartCoroutine(PlayerFunctions.UpdateDPImage(url, go, 0, isBigImg));
			} else if (isDefaultAction) {
				
				Sprite newSprite = getSpriteFromDPTexture("arena-legends-pack", fileName + ".png");
				if (go != null) {
					go.GetComponent<SpriteRenderer>().sprite = newSprite;
				}
				if (cache == true) {
					PlayerFunctions.playerSprites[savedFileName] = newSprite;
				}
			} else if (isGemsDuelActionImage) {
				Sprite newSprite = getSpriteFromDPTexture("gd", fileName + ".png");
				if (go != null) {
					// find the image component of the object
					if (go.GetComponent<Image>() != null) {
						go.GetComponent<Image>().sprite = newSprite;
					} else {
						go.GetComponent<SpriteRenderer>().sprite = newSprite;
					}
				}
				if (cache == true) {
					// for actions, only download them once per session
					PlayerFunctions.playerSprites[savedFileName] = newSprite;
				}
			}  else {
				StartCoroutine(PlayerFunctions.UpdateDPImage(url, go, 0, isBigImg, cache));
			}

		}



		// On the coroutine paths and the packed-action paths this returns null; the object's
		// sprite is set later or directly, and callers must handle null.
		return image;
	}

	public Sprite getPlayerImageSprite(int playerID, bool isAction = false) {

		Texture2D image = getPlayerImage(playerID, null, isAction);

		Sprite newsprite = null;

		// A null image gets a blank 256x256 RGB sprite, so callers always get a non-null sprite.
		if (image != null) {
			newsprite = Sprite.Create(image, new Rect(new Vector2(0, 0), new Vector2(image.width, image.height)), new Vector2(0.5f, 0.5f));
		} else {
			// create a blank sprite
			Texture2D t = new Texture2D(256, 256, TextureFormat.RGB24, false);
			newsprite = Sprite.Create(t, new Rect(new Vector2(0, 0), new Vector2(256, 256)), new Vector2(0.5f, 0.5f));
		}

		return newsprite;
	}
	#endregion

	public string getPlayerName (int playerDataID, string type = "") {

		if (gameData.playerData.Length == 0) {
			return string.Empty;
		}

		DataPackData dataPackData = null;

		for (var i = 0; i < gameData.dataPackData.Length; i++) {
			if (gameData.dataPackData[i].PlayerDataID == playerDataID) {
				dataPackData = gameData.dataPackData[i];
				break;
			}
		}

		string name = dataPackData.Nickname;

		// With a surname, the default and "s" both give the surname and "f" gives the forename;
		// without one, "f" gives an empty string and every other type gives the nickname.
		if (dataPackData.Surname != string.Empty && dataPackData.Surname != null) {
			name = dataPackData.Surname;
			if (type == "f") {
				name = dataPackData.Forename;
			} else if (type == "s") {
				name = dataPackData.Surname;
			}
		} else {
			if (type == "f") {
				name = string.Empty;
			} else if (type == "s") {
				name = dataPackData.Nickname;
			}
		}


		return name;
	}
		
	IEnumerator hideSplashScreen() {
		/* Active the SceneManager object so scene changes can be initiated, was initially disabled for a slicker start up */
		GameObject.Find ("SceneManager").SetActive (true);

		// position the camera at the main menu
		Vector3 cameraPos = Camera.main.transform.parent.localPosition;
		Camera.main.transform.parent.localPosition = new Vector3(cameraPos.x, 0, cameraPos.z);

		int goalPackLevel = gameData.clubData.goalPackLevel;
		setGoalPackProgress(goalPackLevel);

		GameObject topBarLevelPanel = GameObject.Find("OverlayCanvas/TopBar2(Clone)/TopBarLevelPanel");
		if (topBarLevelPanel != null) {
			topBarLevelPanel.GetComponent<ManagerPointsController>().SetManagerPoints(gameData.clubData.level, gameData.clubData.managerPoints);
		}

		/* Wait until the SceneManager object is initiated before initiating the last scene change */
		yield return new WaitForSeconds (.5f);

		/* Hide the initial loading splash screen */
		GameObject.Find("InitScreen").SetActive(false);
		GameObject.Find ("TouchInput").GetComponent<MobileInput> ().SetSwipeState (true);

		// Both branches play the rewards animation; the first also clears the arena flag when
		// returning from a match to the arena.
		if(instance.isInWayOfArena == true && instance.endOfMatchGoBackToWayOfTheArena == true) {
			isInWayOfArena = false;
			MatchRewardsAnimation();
		} else {
			MatchRewardsAnimation();
		}

		if (gameData.mpData.isChallenge) {
			ModalController.Instance().closeAllModals();


			int arenaLevel = Util.GetArenaLevel (gameData.clubData.gamePoints);

			ModalController.Instance().DrawChallangeModalAchievement(true, arenaLevel);


		} else if (gameData.mpData.isTournament) {

			// open the tournament screen
			GameObject.Find ("ScreenScroller").GetComponent<ScreenController> ().MoveToScreen (2);
		}

		// No tutorial wins at stage 0 means a brand-new player, who gets the initial pack; at a
		// later stage the tutorial game resumes instead. Popups below only show once the tutorial
		// is done.
		if (gameData.clubData.tutorialWins == 0 && gameData.clubData.tutorialStage == 0) {

			setupInitialPack ();
		} else if (gameData.clubData.tutorialWins == 0 && gameData.clubData.tutorialStage > 0) {

			PhotonMultiplayer photonMultiplayer = GameObject.Find("Multiplayer").GetComponent<PhotonMultiplayer>();

			photonMultiplayer.StartTutorialGame(0, 0);
		} else if (gameData.clubData.tournamentID <= 0) {

			if (gameData.clubData.forceTutorial == 1) {
			} else if (gameData.clubData.tutorialWins >= 2) {

				// Only one of these popups shows per start, in this order of priority, and none of
				// them shows right after a match.
				if (gameData.lastOnlineDateTS < gameData.clubData.leagueStartDate && !matchJustFinished && gameData.clubData.oldleagueTypeID > 0) {
					ModalController.Instance().showOldDivisionModal();
				} else if (gameData.claimedDailyLoginToday == 0 && !matchJustFinished ) {
					ModalController.Instance().createDailyLoginModal();
				} else if(ModalController.Instance ().showNewPlayersModal() && !matchJustFinished) {
				}
			}

			if (gameData.activeDirectFriendlyRequest != null && gameData.activeDirectFriendlyRequest.customerID > 0) {
				ShowFriendlyInviteToast (gameData.activeDirectFriendlyRequest);
			}
		}
	}

	public void startProgressBarTransition(int startVal, int endVal, int totalVals, float time) {
		loadingInProgress = true;
		// Equal start and end values leave the previous animation state untouched, yet loading is
		// still flagged as in progress.
		if (startVal != endVal) {
			animateTime = time;
			t = 0;

			barTextStart = startVal;
			barTextEnd = endVal;
			// The bar is clamped to the total while the text is not, so progress above 100% still
			// reads correctly but the bar stops full.
			barStart = startVal > totalVals ? totalVals : startVal;
			barEnd = endVal > totalVals ? totalVals : endVal;
			barTotal = totalVals;
			barTextAppend = "%";
		}
	}

	private void moveProgressBar() {
		// The bar width is the chunk count times progressChunkWidth, e.g. 50 of 100 with a 4-unit
		// chunk gives 200.
		barInner.sizeDelta = new Vector2(Mathf.Lerp(barStart * progressChunkWidth, barEnd * progressChunkWidth, t), barInner.sizeDelta.y);
		barText.text = Mathf.Round (Mathf.Lerp(barTextStart, barTextEnd, t)).ToString() + barTextAppend;

		if (t < 1) {
			t += Time.deltaTime / animateTime;
		} else if (barTotal == barTextEnd) {
			loadingBarFinished = true;
		}
	}

	/// <summary>
	/// Restart the entire game
	/// </summary>
	public void RestartApp() {
		/* Unload Game Manager object to ensure new data is retrieved on subsequent Load Game Manager call e.g on changing leagues */
		PlayerPrefs.SetInt("ASDFLKJASFD2321-Oasfsad6000DLD1", PlayerPrefs.GetInt("ASDFLKJASFD2321-Oasfsad6000DLD1", 0) + 1);
		
		// The counter is kept in PlayerPrefs so it survives scene reloads; on the fourth call it
		// resets to 0 and an error toast shows instead of a reload.
		if(PlayerPrefs.GetInt("ASDFLKJASFD2321-Oasfsad6000DLD1", 0) <= 3) { //allow a maximum of three restarts
			Util.DebugLog("###GameManager.RestartApp()");
			matchJustFinished = false;
			authenticationAttempts = 0;

			// The GameManager is destroyed before the reload so that a new one is created and
			// fetches fresh data.
			Destroy(GameObject.Find ("GameManager"));

			/* Initiates a new round of authentication and game data sync by refreshing the scene after unloading the Game Manager */
			SceneManager.LoadScene (SceneManager.GetActiveScene ().name);
		}
		else {
			PlayerPrefs.SetInt("ASDFLKJASFD2321-Oasfsad6000DLD1", 0);
			ShowToast(Translation.GetText("error-server"), false);
		}		
	}

	// FOR IOS Only
	public void IosAuthenticationCallback(bool success) {
		try {
			Util.DebugLog("###iOS() Social Authenticate Success: " + success.ToString());
			if (success) {
				string userId = Social.localUser.id;
				string userName = Social.localUser.userName;
				PlayerPrefs.SetString("ASDFLKJASFD2321-L03zk", userId);
				PlayerPrefs.SetString("ASDFLKJASFD2321-L04zk", userName);

				Util.DebugLog("### Logged In, user's ID is " + userId);
				Util.DebugLog("### Local user's username is " + userName);
				iosCode = Guid.NewGuid().ToString();

				/* At this point the Ios user id & username are stored locally so sync with the arenamanager api can take place */
				StartBackendSync ();
			} else {

				Util.DebugLog("### ios guest account StartBackendSync ###");
				StartBackendSync();

			}

		} catch(Exception e) {
			Util.DebugLog("###social error has occured for ios###");
			Util.DebugLog(e.ToString());
		}
	}
		
	public void AuthenticateUser() {
		Util.DebugLog("AuthenticateUser " + Environment.StackTrace);


		if(!matchJustFinished) {
			authenticationAttempts++;
			// Attempts are counted across calls; the fourth one restarts the app, and those
			// restarts are capped in RestartApp.
			if(authenticationAttempts > 3) {
				RestartApp ();
			} else {	
				Util.DebugLog("###AuthenticateUser(), authenticating...");

				if (!Util.IsRussiaPublished () && Application.platform == RuntimePlatform.Android && PlatformType.Android.Equals(PlatformType.Amazon) == false) {
					Util.DebugLog("###Startup.Start() platform is Android");
					StartCoroutine(ActivatePlayGamesPlatformForAndroid());
		
				} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
					Util.DebugLog("###AuthenticateUser platform is iOS");

						string keyChainPlatformID = FSG.iOSKeychain.Keychain.GetValue("ioskeychainplatformid1234");
						string keyChainPlatformName =  FSG.iOSKeychain.Keychain.GetValue("ioskeychainplatformname1234");
						Util.DebugLog("###AuthenticateUser keyChainPlatformID" + keyChainPlatformID);
						Util.DebugLog("###AuthenticateUser keyChainPlatformName" + keyChainPlatformName);

						//cache keychain values to playerprefs if found
						if (keyChainPlatformID.Length > 0) {
							Util.DebugLog("###AuthenticateUser found keyChainPlatformID");
							PlayerPrefs.SetString("ASDFLKJASFD2321-L03zk", keyChainPlatformID);
							PlayerPrefs.SetString("ASDFLKJASFD2321-L04zk", keyChainPlatformName);
							
							iosCode = "true";
							
							Util.DebugLog("###AuthenticateUser set PREFS_LOCAL_PLATFORM_CID");
							Util.DebugLog("###AuthenticateUser set PREFS_LOCAL_PLATFORM_USERNAME");

						} else if (PlayerPrefs.HasKey("ASDFLKJASFD2321-L03zk")) {

							Util.DebugLog("###AuthenticateUser NOT found keyChainPlatformID");
							Util.DebugLog("###AuthenticateUser found Constants.PREFS_LOCAL_PLATFORM_CID" + PlayerPrefs.GetString("ASDFLKJASFD2321-L03zk"));
							FSG.iOSKeychain.Keychain.SetValue("ioskeychainplatformid1234", PlayerPrefs.GetString("ASDFLKJASFD2321-L03zk"));
							FSG.iOSKeychain.Keychain.SetValue("ioskeychainplatformname1234", PlayerPrefs.GetString("ASDFLKJASFD2321-L04zk"));

							iosCode = "true";

						}

						StartBackendSync();

				} else {
					Util.DebugLog("###Startup.Start() platform is PC most likely");
					StartBackendSync();
				}

			}
		} else {
			Util.DebugLog("###AuthenticateUser(), not re-authenticating etc, as just finished match.");
		}

		Util.DebugLog("###AuthenticateUser() finished###");
	}

	public KongregateManager GetKongregateManager(){
		return GameObject.Find("PlatformManager").GetComponent<KongregateManager>();
	}

	IEnumerator ActivatePlayGamesPlatformForAndroid() {

		// After three activations the player continues as a guest, so sign-in can never loop
		// forever.
		if(androidAuthRetries < 3) {
			androidAuthRetries++;
			
			try {
				
				GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
				.AddOauthScope("profile")
				.RequestServerAuthCode(false)
				.Build();

				GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
				GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
				GooglePlayGames.PlayGamesPlatform.Activate();
				
				Util.DebugLog("****** ActivatePlayGamesPlatformForAndroid() - PlayerPrefs.HasKey(Constants.PREFS_SERVER_CID) : " + PlayerPrefs.HasKey("ASDFLKJASFD2321-S01zk").ToString());
				Util.DebugLog("****** ActivatePlayGamesPlatformForAndroid() - PlayGamesPlatform.Instance.localUser.authenticated : " + GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated.ToString());
				
			} catch(Exception) {
				InfoBoxButton[] buttons = new InfoBoxButton[1] {
				new InfoBoxButton(Translation.GetText("error-tryagain"), 1)
				};
				
				InfoBox.Show(
					Translation.GetText("error-connection"),
					"Error Code: 590",
					buttons, 
					false,
					true
					);		
			}
			
			try {
				// Authentication is also redone when the server auth code is missing, even if the
				// local user is already signed in.
				if(GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated == false || String.IsNullOrEmpty(googleServerAuthCode)) {
					Util.DebugLog("****** ActivatePlayGamesPlatformForAndroid() authenticated = false");
					
					GooglePlayGames.PlayGamesPlatform.Instance.Authenticate((bool success) => {
						if(success) {
							string userId = ((GooglePlayGames.PlayGamesLocalUser)Social.localUser).id;
							
							string userName = ((GooglePlayGames.PlayGamesLocalUser)Social.localUser).userName;
							
							PlayerPrefs.SetString("ASDFLKJASFD2321-L03zk", userId);
							PlayerPrefs.SetString("ASDFLKJASFD2321-L04zk", userName);
							
							Util.DebugLog("### Logged In, user's ID is " + userId);
							Util.DebugLog("### Local user's username is " + userName);
							
							googleServerAuthCode = GooglePlayGames.PlayGamesPlatform.Instance.GetServerAuthCode();
							
							Util.DebugLog("### ServerAuthCode android auth code received: " + (!String.IsNullOrEmpty(googleServerAuthCode)).ToString());
							
							// When no fresh code arrives, the last saved code is reused so sync
							// still goes through the platform-user path.
							if (String.IsNullOrEmpty(googleServerAuthCode)) {
								
								if(PlayerPrefs.GetString("ASDFLKJASFD2321-Oasfsad6asdfaaaaaDLD1", null) != null) {
									
									googleServerAuthCode = PlayerPrefs.GetString("ASDFLKJASFD2321-Oasfsad6asdfaaaaaDLD1");
								}else{
									googleServerAuthCode = "alskdfaksldjlk";
								}
								
								StartBackendSync();
								
							} else {
								
								// A fresh code is saved for future starts that fail to get one.
								PlayerPrefs.SetString("ASDFLKJASFD2321-Oasfsad6asdfaaaaaDLD1", googleServerAuthCode);
								
								StartBackendSync();
							}
							
						} else {
							Util.DebugLog("### Failed to login");
							
							StartBackendSync();
						}
					});
					
				} else {
					Util.DebugLog("###ActivatePlayGamesPlatformForAndroid() authenticated = true");
					
					Util.DebugLog("### ServerAuthCode android auth code received: " + (!String.IsNullOrEmpty(googleServerAuthCode)).ToString());
					
					StartBackendSync();
				}
			} catch (Exception) {
				InfoBoxButton[] buttons = new InfoBoxButton[1] {
				new InfoBoxButton(Translation.GetText("error-tryagain"), 1)
				};
				
				InfoBox.Show(
					Translation.GetText("error-connection"),
					"Error Code: 612",
					buttons, 
					false,
					true
					);
			}
		} else {
			Util.DebugLog("###Attempted multiple times to get the serverauthcode without success, trying now as guest.");
			StartBackendSync();
		}
		
		yield return null;
		yield return null;
	}

	/// <summary>
	/// setup backend account, create a new game sesssion for this client and gather all the game data that is needed in order to start the game
	/// </summary>
	public void StartBackendSync() {
		Util.DebugLog("###StartBackendSync() user OS language: " + Application.systemLanguage.ToString());

		AjaxRequest ajaxRequest = gameObject.AddComponent<AjaxRequest>();
		Dictionary<string, string> formData = new Dictionary<string, string>();

		// An existing session ID outranks every platform code: the stored platform ID is simply
		// re-authenticated.
		if (PlayerPrefs.HasKey("ASDFLKJASFD2321-O1000zk")) {
			formData.Add("platformid", PlayerPrefs.GetString("ASDFLKJASFD2321-L03zk"));
			formData.Add("platformuser", PlayerPrefs.GetString("ASDFLKJASFD2321-L04zk"));
			formData.Add("postaction", "authenticate");
		} else {
			// Any single platform code is enough to take the signed-in path, even without a stored
			// platform ID, in which case empty strings are sent for ID and user.
			if ((PlayerPrefs.HasKey("ASDFLKJASFD2321-L03zk") && PlayerPrefs.HasKey("ASDFLKJASFD2321-L04zk")) || (googleServerAuthCode != null || iosCode != null || steamCode != null || facebookCode != null || kongregateCode != null || amazonCode != null)) {
				Util.DebugLog("###setupBackendAccountForThisDevice() client-side authenticated user."); 
				
				/* At this point the players id is on hand, so the app should now start a new game against their id, then sync data with that users game session */
				if (googleServerAuthCode != null) {
					Util.DebugLog("###setupBackendAccountForThisDevice() android-client-side authenticated user."); 
					
					formData.Add("gauthcode", googleServerAuthCode);
				} else if (iosCode != null) {
					Util.DebugLog("###setupBackendAccountForThisDevice() ios-client-side found user ID."); 
					
					formData.Add("icode", iosCode);
				} else if (steamId != null) { // FOR STEAM ONLY
					Util.DebugLog("###setupBackendAccountForThisDevice() steam-client-side authenticated user.");
					
					formData.Add("steamId", steamId);
					formData.Add("steamCode", steamCode);
				} else if (facebookCode != null) { // FOR FACEBOOK CANVAS ONLY
					Util.DebugLog("###setupBackendAccountForThisDevice() facebook-canvas-client-side authenticated user.");
					
					formData.Add("facebookuserid", facebookId);
					formData.Add("facebookCode", facebookCode);
				} else if (kongregateCode != null) { // For Kongregate only
					Util.DebugLog("###setupBackendAccountForThisDevice() kongregate-client-side authenticated user.");
					
					formData.Add("kongregateCode", kongregateCode);
				} else if (amazonCode != null) { // For Amazon only
					Util.DebugLog("###setupBackendAccountForThisDevice() amazon-client-side authenticated user.");
					
					formData.Add("amazonCode", amazonCode);
				}

				formData.Add("postaction", "getuser");
				formData.Add("platformid", PlayerPrefs.GetString("ASDFLKJASFD2321-L03zk"));
				formData.Add("platformuser", PlayerPrefs.GetString("ASDFLKJASFD2321-L04zk"));
				formData.Add("lang", Application.systemLanguage.ToString ());
			} else {
				Util.DebugLog("###setupBackendAccountForThisDevice() GUEST user."); 
				
				/* In this scenario a unique guest ID is created and assigned to the player */
				string guestId = null;
				
				// The guest ID is created once and then reused, so a guest keeps the same account
				// across starts on this device.
				if (PlayerPrefs.HasKey("ASDFLKJASFD2321-O2000zk")) {
					
					Util.DebugLog("###setupBackendAccountForThisDevice() Found GUEST user Key."); 
					
					guestId = PlayerPrefs.GetString("ASDFLKJASFD2321-O2000zk");
				} else {
					
					Util.DebugLog("###setupBackendAccountForThisDevice() NOT Found GUEST user Key."); 
					
					guestId = "Guest " + System.Guid.NewGuid().ToString().ToUpper();

					PlayerPrefs.SetString("ASDFLKJASFD2321-O2000zk", guestId);
				}

				if (PlatformType.Android.Equals(PlatformType.Amazon)) {
					formData.Add("amazon", "1");
				}

				Util.DebugLog("###setupBackendAccountForThisDevice() guestCode: " + guestId);

				formData.Add("postaction", "getguest");
				formData.Add("platformid", guestId);
				formData.Add("lang", Application.systemLanguage.ToString ());
			}
		}

		formData.Add("applicationidentifier", Application.identifier);

		ajaxRequest.Post(formData, new AjaxRequestWWWCallback(StartBackendSyncCallback));
	}

	public void SyncCallbackLinkedAccount(UnityWebRequest response) {
		
		Util.DebugLog("###StartBackendSyncCallback response received");

		/* The response must be JSON parsable */
		JSONNode jsonNode = JSON.Parse(response.downloadHandler.text);
		
		string socketAddress = jsonNode["SocketAddress"].Value;
		
		// The socket address is stored before CustomerData is checked, so it is saved even when no
		// customer is returned.
		PlayerPrefs.SetString("ASDFLKJASFD2321-S06zkasf22", socketAddress);
		
		Util.DebugLog("###socketAddress socketAddress: " + PlayerPrefs.GetString("ASDFLKJASFD2321-S06zkasf22"));

		JSONNode customerData = jsonNode["CustomerData"];
		if (customerData != null) {

			Util.DebugLog("###setupBackendAccountForThisDeviceCallback customerData exists"); 
			Util.DebugLog("###setupBackendAccountForThisDeviceCallback customerData.CustomerID: " + customerData["CustomerID"].Value); 
			Util.DebugLog("###setupBackendAccountForThisDeviceCallback customerData.PlatformUserID: " + customerData["PlatformUserID"].Value); 
			Util.DebugLog("###setupBackendAccountForThisDeviceCallback customerData.PlatformUserName: " + customerData["PlatformUserName"].Value); 
			Util.DebugLog("###setupBackendAccountForThisDeviceCallback customerData.Language: " + customerData["Language"].Value); 
			Util.DebugLog("###setupBackendAccountForThisDeviceCallback customerData.Registered: " + customerData["Registered"].Value); 

			PlayerPrefs.SetString("ASDFLKJASFD2321-S01zk", customerData["CustomerID"].Value);
			PlayerPrefs.SetString("ASDFLKJASFD2321-S03zk", customerData["PlatformUserID"].Value);
			PlayerPrefs.SetString("ASDFLKJASFD2321-S04zk", customerData["PlatformUserName"].Value);
			PlayerPrefs.SetString("ASDFLKJASFD2321-S05zk", customerData["Language"].Value);
			PlayerPrefs.SetString("ASDFLKJASFD2321-S06zk", customerData["Registered"].Value);
			PlayerPrefs.GetString("234asdf2143sadfb1", customerData["FacebookID"].Value);

			JSONNode sessionid = jsonNode["SessionID"];

			// The stored session ID makes the next StartBackendSync take the "authenticate" path.
			if(sessionid != null) {
				Util.DebugLog("###setupBackendAccountForThisDeviceCallback SessionID received");
				PlayerPrefs.SetString("ASDFLKJASFD2321-O1000zk", sessionid.Value);
			}
		}
	}
}
