/*
 * Builds and wires the data-pack, settings and club-profile modals for this part of
 * ModalController. Each Show method gets an instance from displayModal using a prefab from
 * GetModalPrefab. It then finds child objects by name, fills their labels through
 * Translation.GetText, and attaches click listeners that open further modals or call the settings,
 * clan and help objects. Toggle states are read from PlayerPrefs when the modal opens and shown as
 * on/off text with a red or green tint. All wiring depends on the prefab children keeping the
 * exact names used here.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class ModalController : MonoBehaviour {

    /// <summary>
    /// GameObject.Find only returns active objects, so the lookups below depend on the modal just
    /// displayed being active and on these names being unique in the scene.
    /// </summary>
    public void ShowDataPackNoDataPackModal () {
        GameObject curModal = displayModal (GetModalPrefab (dataPackNoDataPackModal), "Data Packs No Pack", 1, false, false);

        // Raises the modal by a quarter of the settings prefab's rect height; for example, a
        // settings rect 800 units tall puts this modal at y = 200.
        curModal.transform.localPosition = new Vector3 (0, GetModalPrefab (settingsModal).GetComponent<RectTransform> ().rect.height / 4, 0);

        GameObject container = GameObject.Find ("DatapackChangeModal");
        GameObject dpBtn = GameObject.Find ("LPackButton");
        Button createDPButton = dpBtn.GetComponent<Button> ();
        // The listener opens the list modal; nothing here closes this one first.
        createDPButton.onClick.AddListener (() => showDataPackList ());
        createDPButton.transform.Find ("Text").gameObject.GetComponent<Text> ().text = Translation.GetText ("n-dp10");

        GameObject continueButton = GameObject.Find ("LPackContinueButton");
        // With continue hidden, opening the data pack list is the only action this modal offers.
        continueButton.SetActive (false);

        GameObject desc = GameObject.Find ("DPDesc");
        Text descText = desc.GetComponent<Text> ();
        // Two translated paragraphs are joined with a blank line between them.
        descText.text = Translation.GetText ("j-dpno1") + "\n\n" + Translation.GetText ("j-dpno");
    }

    public void showDataPackList () {
        GameObject container = displayModal (GetModalPrefab (dataPackList), string.Empty, 1, true, false);
    }

    public void showDataPackEdit () {
        // Every modal is closed before the editor opens, so the editor is the only one on screen.
        closeAllModals ();
        displayModal (GetModalPrefab (dataPackEditor), string.Empty, 1, false, false);
        // Turns off the Button on activeModalPanel, so clicking that panel does nothing while the
        // editor is shown.
        this.activeModalPanel.GetComponent<Button> ().interactable = false;
    }

    public void destroyDataPackList () {
        // Unity's Destroy removes the object held in dpList at the end of the current frame, not
        // immediately.
        Destroy (dpList);

    }

    /// <summary>
    /// Every control is looked up under BottomPanel/ScrollView/SettingsPanel. If a named child is
    /// missing, the chain hits a null reference before the later wiring runs.
    /// </summary>
    public void ShowSettingsModal () {
        GameManager gm = GameObject.Find ("GameManager").GetComponent<GameManager> ();
        GameObject modal = displayModal (GetModalPrefab (settingsModal), Translation.GetText ("string-settings"), 2, true, false);
        Transform content = modal.transform.Find ("BottomPanel").transform.Find ("ScrollView").transform.Find ("SettingsPanel");

        Button langBtn = content.Find ("LanguageButton").GetComponent<Button> ();
        Button musicBtn = content.Find ("MusicButton").GetComponent<Button> ();
        Button linkDeviceBtn = content.Find ("LinkDeviceButton").GetComponent<Button> ();
        Button changeNameBtn = content.Find ("ChangeNameButton").GetComponent<Button> ();
        GameObject playServicesBtn = content.Find ("PlayServicesConnectButton").gameObject;
        Button playServicesFenbeRoBtn = playServicesBtn.GetComponent<Button> ();
        Button fbBtn = content.Find ("FacebookConnectButton").GetComponent<Button> ();
        Button dataPackBtn = content.Find ("DataPackButton").GetComponent<Button> ();
        Button helpSupportBtn = content.Find ("HelpButton").GetComponent<Button> ();
        Button sfxBtn = content.Find ("SfxButton").GetComponent<Button> ();
        Button redoTutorialBtn = content.Find ("RedoTutorialButton").GetComponent<Button> ();
        Button specialAbilitiesBtn = content.Find ("AbilitySideButton").GetComponent<Button> ();
        Button followFBBtn = content.Find ("followFBLink").GetComponent<Button> ();
        Button followTWBtn = content.Find ("followTwiiterLink").GetComponent<Button> ();
        Button followIGBtn = content.Find ("followInstagramLink").GetComponent<Button> ();
        GameObject reporterButtonGO = content.Find ("ReporterButton").gameObject;

        // Only accounts with isTestAccount equal to 1 have the reporter button activated and
        // wired. For other accounts, the button keeps whatever active state the prefab gave it.
        bool isTestAcct = gm.gameData.isTestAccount == 1;
        if (isTestAcct) {
            reporterButtonGO.SetActive (true);
            Button reporterButton = reporterButtonGO.GetComponent<Button> ();
            reporterButton.onClick.AddListener (() => ToggleReporter (reporterButtonGO));
        }

        followFBBtn.onClick.AddListener (() => StartCoroutine (OpenFacebookPage ()));
        followFBBtn.transform.Find ("FBText").GetComponent<Text> ().text = Translation.GetText ("like-us");

        followTWBtn.onClick.AddListener (() => StartCoroutine (OpenTwitterPage ()));
        followTWBtn.transform.Find ("TwitterText").GetComponent<Text> ().text = Translation.GetText ("follow-us");
        // Each of these link buttons is shown only when its Util check returns true. Credits below
        // use the inverse of the IsFenbeRoPublished check.
        followTWBtn.gameObject.SetActive (Util.IsSoccerManagerPublished ());

        followIGBtn.onClick.AddListener (() => StartCoroutine (OpenInstagramPage ()));
        followIGBtn.transform.Find ("Text").GetComponent<Text> ().text = Translation.GetText ("follow-us");
        followIGBtn.gameObject.SetActive (Util.IsFenbeRoPublished ());

        GameObject cdkeyButtonGO = content.Find ("CdkeyButton").gameObject;
        Button redeemBtn = cdkeyButtonGO.GetComponent<UnityEngine.UI.Button> ();
        cdkeyButtonGO.transform.Find ("CDKeyText").GetComponent<Text> ().text = Translation.GetText ("CodeKey-Modal-Title");
        // The settings modal itself is passed along, so the key-redeem modal receives the object
        // it was opened from.
        cdkeyButtonGO.GetComponent<Button> ().onClick.AddListener (() => showCDKeyModal (modal));

        GameObject creditsButtonGO = content.Find ("CreditsBtn").gameObject;
        Button creditsButton = creditsButtonGO.GetComponent<Button> ();
        creditsButtonGO.transform.Find ("CreditsText").GetComponent<Text> ().text = Translation.GetText ("shopScreen-credits");
        creditsButton.onClick.AddListener (() => settings.ShowCredits ());
        creditsButtonGO.SetActive (!Util.IsFenbeRoPublished ());
        // Refreshes the support notification image inside the settings content.
        GameManager.Instance ().UpdateSupportNotificationImage (content);

        // Pure red marks off or disconnected states; pure green marks on or connected ones.
        Color green = new Color (0f, 1f, 0f);
        Color red = new Color (1f, 0f, 0f);

        langBtn.transform.Find ("LanguageText").GetComponent<Text> ().text = Translation.GetText ("settings-language");
        langBtn.transform.Find ("LanguageSetText").GetComponent<Text> ().text = PlayerPrefs.GetString ("ASDFLKJASFD2321-O3000zk");
        langBtn.onClick.AddListener (() => showLanguagesModal ());

        // PlayerPrefs.GetInt returns 0 for a missing key, so music with no stored value shows as
        // off and red. Any nonzero value shows on and green.
        var songsEnabled = PlayerPrefs.GetInt ("Music") == 0 ? Translation.GetText ("settings-off") : Translation.GetText ("settings-on");
        musicBtn.transform.Find ("MusicText").GetComponentInChildren<Text> ().text = Translation.GetText ("settings-music");
        musicBtn.transform.Find ("MusicEnabledText").GetComponentInChildren<Text> ().text = songsEnabled;
        // The handler receives the same button whose text and tint were just set.
        musicBtn.onClick.AddListener (() => settings.MusicEnabled (musicBtn));
        musicBtn.GetComponent<SpriteRenderer> ().color = PlayerPrefs.GetInt ("Music") == 0 ? red : green;

        // The SFX label is a literal and is not translated. The on/off rule is the same as for
        // music.
        sfxBtn.transform.Find ("SfxText").GetComponentInChildren<Text> ().text = "SFX";
        sfxBtn.transform.Find ("SfxEnabledText").GetComponentInChildren<Text> ().text = PlayerPrefs.GetInt ("Sfx") == 0 ? Translation.GetText ("settings-off") : Translation.GetText ("settings-on");
        sfxBtn.onClick.AddListener (() => settings.SfxEnabled (sfxBtn));
        sfxBtn.GetComponent<SpriteRenderer> ().color = PlayerPrefs.GetInt ("Sfx") == 0 ? red : green;

        linkDeviceBtn.transform.Find ("LinkDeviceText").GetComponent<Text> ().text = Translation.GetText ("settings-link-device");
        linkDeviceBtn.onClick.AddListener (() => ShowOldNewDeviceModal ());

        changeNameBtn.GetComponentInChildren<Text> ().text = Translation.GetText ("settings-change-name");
        changeNameBtn.onClick.AddListener (() => ShowChangeNameModal (modal));

        dataPackBtn.onClick.AddListener (() => showDataPackList ());
        dataPackBtn.GetComponentInChildren<Text> ().text = Translation.GetText ("n-dp7");

        helpSupportBtn.onClick.AddListener (() => HelpController.Instance ().LoadFAQ ());
        helpSupportBtn.GetComponentInChildren<Text> ().text = Translation.GetText ("settings-help-support") + "/" + Translation.GetText ("faq");
        // The connect toggle is only offered where the platform has friends functionality;
        // otherwise the button is hidden.
        if (gm.PlatformHasFriendsFunctionality) {

            // Connected means the key exists and its stored string parses to a nonzero 64-bit
            // integer. For example, "0" gives disconnected and red, while "12345" gives connected
            // and green.
            var facebookConnectText = PlayerPrefs.HasKey ("234asdf2143sadfb1") && Int64.Parse (PlayerPrefs.GetString ("234asdf2143sadfb1")) != 0 ? Translation.GetText ("settings-connected") : Translation.GetText ("settings-disconnected");
            fbBtn.GetComponent<SpriteRenderer> ().color = PlayerPrefs.HasKey ("234asdf2143sadfb1") && Int64.Parse (PlayerPrefs.GetString ("234asdf2143sadfb1")) != 0 ? green : red;
            fbBtn.transform.Find ("FacebookText").GetComponent<Text> ().text = "Facebook";
            fbBtn.transform.Find ("FacebookConnectedText").GetComponent<Text> ().text = facebookConnectText;
            fbBtn.onClick.AddListener (() => settings.FacebookConnectToggle (fbBtn));
        } else {
            fbBtn.gameObject.SetActive (false);
        }

        redoTutorialBtn.transform.Find ("RedoTutorialText").GetComponent<Text> ().text = Translation.GetText ("tutorial");
        // The tutorial can only be replayed once tutorialComplete equals 1. The Multiplayer object
        // is looked up at click time, not when the modal opens.
        if (gm.gameData.clubData.tutorialComplete == 1) {
            redoTutorialBtn.onClick.AddListener (() => GameObject.Find ("Multiplayer").GetComponent<PhotonMultiplayer> ().StartTutorialGame (0, 0));
        } else {
            redoTutorialBtn.gameObject.SetActive (false);
        }
        specialAbilitiesBtn.transform.Find ("ControlsText").GetComponentInChildren<Text> ().text = Translation.GetText ("special-abilities");
        // An AbilitySide of 0, including a missing key, shows "right"; any other value shows
        // "left".
        specialAbilitiesBtn.transform.Find ("ControlsEnabledText").GetComponentInChildren<Text> ().text = PlayerPrefs.GetInt ("AbilitySide") == 0 ? Translation.GetText ("right") : Translation.GetText ("left");
        specialAbilitiesBtn.onClick.AddListener (() => settings.SwapAbilitySide (specialAbilitiesBtn));

        // Authentication is read once, so the label does not change if the state changes while the
        // modal is open.
        bool authenticated = Social.localUser.authenticated;
        var playServicesConnectText = authenticated ? Translation.GetText ("settings-connected") : Translation.GetText ("settings-disconnected");
        playServicesBtn.transform.Find ("PlayServicesText").GetComponent<Text> ().text = "Google Play";
        playServicesBtn.transform.Find ("PlayServicesConnectedText").GetComponent<Text> ().text = playServicesConnectText;
        // playServicesFenbeRoBtn is the Button on this same object, so the toggle receives the
        // button it was clicked from.
        playServicesBtn.GetComponent<Button> ().onClick.AddListener (() => settings.SocialUserConnectToggle (playServicesFenbeRoBtn));
        playServicesBtn.GetComponent<SpriteRenderer> ().color = authenticated ? green : red;
    }

    /// <summary>
    /// Resources.FindObjectsOfTypeAll also returns inactive objects, which GameObject.Find would
    /// miss; this lets a hidden Reporter be switched back on. Only the first object named
    /// "Reporter" is flipped, and the label shows its new state. If no such object exists, nothing
    /// changes.
    /// </summary>
    void ToggleReporter (GameObject reporterButton) {
        UnityEngine.Object[] objectsAll = Resources.FindObjectsOfTypeAll (typeof (GameObject));
        foreach (UnityEngine.Object value in objectsAll) {
            if (value.name == "Reporter") {
                var reporter = (GameObject) value;
                var shouldTurnOn = !reporter.activeInHierarchy;
                reporterButton.GetComponentInChildren<Text> ().text = "Reporter is " + (shouldTurnOn ? "ON" : "OFF");
                reporter.SetActive (shouldTurnOn);
                break;
            }
        }
    }

    /// <summary>
    /// When opponentViewed is true, the viewed profile's club, players, tactics and unlocks are
    /// used and the modal opens at level 2. Otherwise the player's own data is used at level 1. The
    /// friends list always comes from the player's own data.
    /// </summary>
    public void ShowPlayerProfileModal (bool opponentViewed) {
        gm = GameObject.Find ("GameManager").GetComponent<GameManager> ();

        GameObject modal;
        ClubData clubData = opponentViewed ? gm.gameData.viewedProfileClubData : gm.gameData.clubData;
        PlayerData[] playerData = opponentViewed ? gm.gameData.viewedProfileplayerData : gm.gameData.playerData;
        TacticsData tacticsData = opponentViewed ? gm.gameData.viewedProfileTacticsData : gm.gameData.tacticsData;
        FriendData[] friendData = gm.gameData.friendsList;
        int[] managerLevelUnlocksData = opponentViewed ? gm.gameData.viewedManagerLevelUnlocksData : gm.gameData.managerLevelUnlocksData;
        int modalLevel = opponentViewed ? 2 : 1;

        // Unity appends "(Clone)" to instantiated objects. An already open profile modal is
        // therefore reused and redrawn instead of a second one being displayed.
        if (GameObject.Find ("PlayerProfileModal(Clone)") == null) {
            modal = displayModal (GetModalPrefab (playerProfileModal), Translation.GetText ("club-profile"), modalLevel, true, false);
        } else {
            modal = GameObject.Find ("PlayerProfileModal(Clone)");
        }

        GameObject scrollViewGO = modal.transform.Find ("BottomPanel/ScrollView").gameObject;
        // Passes half the scroll view's height; a sizeDelta.y of 900 gives 450.
        float containerHeight = scrollViewGO.GetComponent<RectTransform> ().sizeDelta.y / 2;
        GameObject scrollView = modalContentManager.GetModalContents (0, containerHeight);
        // SetupModalScrollArea runs as a coroutine, so it may finish after the drawing calls below
        // have returned.
        StartCoroutine (SetupModalScrollArea (scrollView, scrollViewGO, 0));

        scrollViewGO.SetActive (true);
        GameObject loadingPanel = modal.transform.Find ("BottomPanel").transform.Find ("LoadingPanel").gameObject;
        Transform container = scrollViewGO.transform.Find ("PlayerProfilePanel");
        DrawAllPlayerProfileText (scrollView.transform, container.transform, clubData, playerData, managerLevelUnlocksData);
        DrawPlayerProfileLineup (scrollView.transform, container.transform, playerData, tacticsData);
        // The loading panel is hidden only after the profile text and lineup have been drawn.
        loadingPanel.SetActive (false);
    }

    private void KickClanMember (int customerID, string clubName) {
        string formattedText = Translation.GetText ("clan-kick-dialog");
        // The translated confirmation text carries a {Name} placeholder, which is replaced with
        // the club name.
        formattedText = formattedText.Replace ("{Name}", clubName);
        // The kick happens only if the player confirms. All modals are then closed, including the
        // confirmation and the screen it was opened from.
        ShowGenericModal (formattedText, () => {
            clan.KickClanMember (customerID, clubName);
            closeAllModals ();
        }, Translation.GetText ("string-yes"), Translation.GetText ("string-no"));
    }
}
