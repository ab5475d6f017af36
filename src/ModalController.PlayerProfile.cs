/*
 * Fills a player profile modal from one club's data and wires up its buttons. It picks one of two
 * layouts by comparing the shown club's customer ID with the local player's. For another club it
 * sets the friend, friendly-match, clan invite, promote, demote and kick controls from the point
 * gap, the local friends list and both clubs' clan IDs and roles. For the local club it shows
 * achievements, fixtures and settings instead. After that branch, the shared labels, manager-level
 * panels, season records and statistics rows are written for both cases.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BRITEVEX.Player.PlayerAttributeFunctions;

public partial class ModalController : MonoBehaviour
{
    /// <summary>
    /// Draws every text field and hooks every button of the profile in one pass. clubData is the
    /// club being shown. playerData is counted against the full card list for the collection row,
    /// and managerLevelUnlocks supplies the attribute boost values. Each control is a pair: a
    /// visible element under profileContent, and a hitbox under profileHitboxes whose Button takes
    /// the click and whose RemoteButtonAnimator drives the visible element's Animator. Find results
    /// are used without null checks, so every named child must exist in both hierarchies.
    /// </summary>
    private void DrawAllPlayerProfileText(Transform profileContent, Transform profileHitboxes, ClubData clubData, PlayerData[] playerData, int[] managerLevelUnlocks)
    {

        // Looked up by name on every call, so the scene must hold an object named Clan with a Clan
        // component. The friend, invite, promote and demote handlers below call into it.
        Clan clan = GameObject.Find("Clan").GetComponent<Clan>();
        // Arena level of the shown club, not the local one; it picks the arena image near the end.
        // The local player's own level is computed separately in the own-profile branch.
        int arenaLevel = Util.GetArenaLevel(clubData.gamePoints);
        
        // Content and hitbox child names do not always match, for example ClanNameBtn against
        // ClanButton and FriendRequestInvite against FriendRequestBtn, so each pair is looked up
        // by its own name.
        Transform friendlyMatchButton = profileContent.Find("PlayerProfile-GameInviteButton");
        Transform friendlyMatchButtonHitbox = profileHitboxes.Find("PlayerProfile-GameInviteButton");

        Transform clanButton = profileContent.Find("PlayerProfile-ClanNameBtn");
        Transform clanButtonHitbox = profileHitboxes.Find("PlayerProfile-ClanButton");
        
        Transform clanInviteButton = profileContent.Find("PlayerProfile-InviteBtn");
        Transform clanInviteButtonHitbox = profileHitboxes.Find("PlayerProfile-InviteBtn");
        clanInviteButton.GetComponentInChildren<Text>().text = Translation.GetText("invite");
        
        Transform friendInviteButton = profileContent.Find("PlayerProfile-FriendRequestInvite");
        Transform friendInviteButtonHitbox = profileHitboxes.Find("PlayerProfile-FriendRequestBtn");
        
        Transform friendRemoveButton = profileContent.Find("PlayerProfile-FriendRequestRemove");
        Transform friendRemoveButtonHitBox = profileHitboxes.Find("PlayerProfile-FriendRemoveBtn");
        
        Transform achievementButton = profileContent.Find("PlayerProfile-AchievementButton");
        Transform achievementButtonHitbox = profileHitboxes.Find("PlayerProfile-AchievementButton");
        
        Transform fixturesButton = profileContent.Find("PlayerProfile-FixturesBtn");
        Transform fixturesButtonHitbox = profileHitboxes.Find("PlayerProfile-FixturesBtn");


        // A different customer ID means someone else's profile; an equal ID means the local
        // player's own profile.
        if (clubData.customerID != gm.gameData.clubData.customerID)
        {
            
            GameObject profileSettings;

            // The modal can exist under either name, with or without the (Clone) suffix. The path
            // to the settings button is chosen by first checking which parent exists.
            if (GameObject.Find("OverlayCanvas/ModalPanel(Clone)/PlayerProfileModal") != null)
            {
                profileSettings = GameObject.Find("OverlayCanvas/ModalPanel(Clone)/PlayerProfileModal/TopPanel/ProfileSettingsButton").gameObject;
            }
            else
            {
                profileSettings = GameObject.Find("OverlayCanvas/ModalPanel(Clone)/PlayerProfileModal(Clone)/TopPanel/ProfileSettingsButton").gameObject;
            }
            // Achievements, settings and fixtures belong to the local player only, so they are
            // hidden when viewing another club.
            achievementButton.gameObject.SetActive(false);
            achievementButtonHitbox.gameObject.SetActive(false);
            profileSettings.gameObject.SetActive(false);
            fixturesButton.gameObject.SetActive(false);
            fixturesButtonHitbox.gameObject.SetActive(false);

            // Point gap between the two clubs, accepted in both directions. Example: local 2500
            // and shown 1800 gives 700, which is inside the window, so invite and friendly match
            // appear. A shown club with 3400 gives -900, which hides them.
            var arenaLeveldiff = gm.gameData.clubData.gamePoints - clubData.gamePoints;
            if (arenaLeveldiff <= 800 && arenaLeveldiff >= -800)
            {
                profileContent.Find("PlayerProfile-InviteBtn").gameObject.SetActive(true);
                clanInviteButton.GetComponentInChildren<Text>().text = Translation.GetText("invite");

                friendlyMatchButton.gameObject.SetActive(true);
                friendlyMatchButtonHitbox.gameObject.SetActive(true);
            }
            else
            {
                profileContent.Find("PlayerProfile-InviteBtn").gameObject.SetActive(false);
                friendlyMatchButton.gameObject.SetActive(false);
                friendlyMatchButtonHitbox.gameObject.SetActive(false);
            }

            // The loop decides friend state one entry at a time. Each non-matching entry shows the
            // add button and replaces the listener on its hitbox, so only one add listener stays
            // no matter how many entries come before a match. On a match the loop breaks with
            // add hidden and remove shown. If nothing matches, the add state from the last entry
            // stays.
            for (int i = 0; i < gm.gameData.friendsList.Length; i++)
            {
                
                if (gm.gameData.friendsList[i].CustomerID != clubData.customerID) 
                {
                    friendInviteButton.gameObject.SetActive(true);
                    friendInviteButtonHitbox.gameObject.SetActive(true);
                    friendInviteButton.GetComponentInChildren<Text>().text = Translation.GetText("add-friend");
                    // AddListener adds to any listeners already there and does not replace them,
                    // so the runtime listeners are cleared first to keep a single click handler.
                    friendInviteButtonHitbox.GetComponent<Button>().onClick.RemoveAllListeners();
                    friendInviteButtonHitbox.GetComponent<Button>().onClick.AddListener( () =>
                    {
                        // The lambda captures clubData and both add transforms, so the Clan
                        // handler receives the target ID and the exact controls that were clicked.
                        clan.addFriend(clubData.customerID, friendInviteButton, friendInviteButtonHitbox);
                    });
                    // The hitbox's animator helper is pointed at the visible add button, so
                    // presses animate the element the player sees.
                    friendInviteButtonHitbox.GetComponent<RemoteButtonAnimator>().SetupRemoteAnimator(friendInviteButton.GetComponent<Animator>());
                
                }
                else if (gm.gameData.friendsList[i].CustomerID == clubData.customerID) 
                {
                    friendInviteButton.gameObject.SetActive(false);
                    friendInviteButtonHitbox.gameObject.SetActive(false);

                    friendRemoveButton.gameObject.SetActive(true);
                    friendRemoveButtonHitBox.gameObject.SetActive(true);
                
                    friendRemoveButton.GetComponentInChildren<Text>().text = Translation.GetText("remove-friend");
                    friendRemoveButtonHitBox.GetComponent<Button>().onClick.AddListener( () =>
                    {
                        
                        clan.removeFriend(clubData.customerID, friendRemoveButton, friendRemoveButtonHitBox);
                    });
                    friendRemoveButtonHitBox.GetComponent<RemoteButtonAnimator>().SetupRemoteAnimator(friendInviteButton.GetComponent<Animator>());
                    
                    // Being a friend overrides the point-gap window: invite and friendly match are
                    // shown again even if the gap check above hid them. The clan checks that
                    // follow can still hide the invite button.
                    profileContent.Find("PlayerProfile-InviteBtn").gameObject.SetActive(true);
                    friendlyMatchButton.gameObject.SetActive(true);
                    friendlyMatchButtonHitbox.gameObject.SetActive(true);
                    break;
                }
            }
            // An empty friends list skips the loop entirely, so the add-friend controls are set up
            // here. With no entries the shown club cannot be a friend.
            if (gm.gameData.friendsList.Length == 0)
            {
                friendInviteButton.gameObject.SetActive(true);
                friendInviteButtonHitbox.gameObject.SetActive(true);
                friendInviteButton.GetComponentInChildren<Text>().text = Translation.GetText("add-friend");
                friendInviteButtonHitbox.GetComponent<Button>().onClick.AddListener( () =>
                {
                    
                    clan.addFriend(clubData.customerID, friendInviteButton, friendInviteButtonHitbox);
                });
                friendInviteButtonHitbox.GetComponent<RemoteButtonAnimator>().SetupRemoteAnimator(friendInviteButton.GetComponent<Animator>());
                
            }

            
            // Runs after the gap and friend checks and has the last word on the clan invite
            // button. When the clan IDs are equal there is no invite, and role controls may
            // appear.
            if(clubData.clanID == gm.gameData.clanData.clanID)
            {
                // Both the visible invite button and its hitbox are hidden, because the shown club
                // is already in the local clan.
                profileContent.Find("PlayerProfile-InviteBtn").gameObject.SetActive(false);
                profileHitboxes.Find("PlayerProfile-InviteBtn").gameObject.SetActive(false);


                // Management controls appear only when the shown member's role ID is lower than
                // the local one. Example: local role 2 and shown role 1 gives demote and promote.
                // Shown role 0 gives remove and promote. An equal or higher role gives neither.
                if (clubData.clanRoleID < gm.gameData.clubData.clanRoleID)
                {

                    Transform removeClanBtn = profileContent.Find("PlayerProfile-DemoteBtn");
                    Transform removeClanBtnHitbox = profileHitboxes.Find("PlayerProfile-DemoteBtn");

                    Transform promoteButton = profileContent.Find("PlayerProfile-PromoteBtn");
                    Transform promoteButtonHitbox = profileHitboxes.Find("PlayerProfile-PromoteBtn");

                    // The same button changes meaning by role. Above 0 it demotes; at role 0 its
                    // label becomes club-remove and it calls KickClanMember.
                    if (clubData.clanRoleID > 0)
                    {
                        removeClanBtn.gameObject.SetActive(true);
                        removeClanBtnHitbox.gameObject.SetActive(true);
                        removeClanBtn.GetComponentInChildren<Text>().text = Translation.GetText("club-demote");

                        removeClanBtnHitbox.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            clan.DemoteClanMember(clubData.customerID, clubData.clanRoleID, clubData.clubName);
                            // The demote handler closes the modal right after the request. The
                            // kick handler calls only KickClanMember and does not call closeModal
                            // in this lambda.
                            closeModal();
                        });
                        removeClanBtnHitbox.GetComponent<RemoteButtonAnimator>().SetupRemoteAnimator(removeClanBtn.GetComponent<Animator>());
                    }
                    else
                    {
                        removeClanBtn.gameObject.SetActive(true);
                        removeClanBtnHitbox.gameObject.SetActive(true);
                        removeClanBtn.GetComponentInChildren<Text>().text = Translation.GetText("club-remove");

                        removeClanBtnHitbox.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            KickClanMember(clubData.customerID, clubData.clubName);
                        });
                        removeClanBtnHitbox.GetComponent<RemoteButtonAnimator>().SetupRemoteAnimator(removeClanBtn.GetComponent<Animator>());
                    }


                    // Promote is shown for every role that passed the role check above, whichever
                    // of demote or remove was chosen.
                    promoteButton.gameObject.SetActive(true);
                    promoteButtonHitbox.gameObject.SetActive(true);
                    promoteButton.GetComponentInChildren<Text>().text = Translation.GetText("club-promote");

                    promoteButtonHitbox.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        clan.PromoteClanMember(clubData.customerID, clubData.clanRoleID, clubData.clubName);
                    });
                    promoteButtonHitbox.GetComponent<RemoteButtonAnimator>().SetupRemoteAnimator(promoteButton.GetComponent<Animator>());
                }
            }
            else
            {
                // For a different clan, inviting needs the local club to be in a clan (ID above 0)
                // whose type is not Private. The handler reads the local clan ID when clicked, not
                // when the profile is drawn.
                Transform clanInviteButtonLocal = profileContent.Find("PlayerProfile-InviteBtn");
                Transform clanInviteButtonHitboxLocal = profileHitboxes.Find("PlayerProfile-InviteBtn");
                
                if (gm.gameData.clanData.clanID > 0 && gm.gameData.clanData.clanType != (int)ClanType.Private)
                {
                    clanInviteButtonLocal.gameObject.SetActive(true);
                    clanInviteButtonHitboxLocal.gameObject.SetActive(true);

                    clanInviteButtonHitboxLocal.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        clan.InviteClanMember(gm.gameData.clanData.clanID, clubData.customerID);
                    });
                    clanInviteButtonHitboxLocal.GetComponent<RemoteButtonAnimator>().SetupRemoteAnimator(clanInviteButtonLocal.GetComponent<Animator>());
                }
                else
                {
                    clanInviteButtonLocal.gameObject.SetActive(false);
                    clanInviteButtonHitboxLocal.gameObject.SetActive(false);
                }
            }
        }
        else
        {

            // Own profile: the achievement blip is set by a coroutine started here rather than
            // inline.
            StartCoroutine(DelayedSetAchievementblip());

            // Local club's arena level, captured by the achievement click handler below.
            int currentArenaLevel = Util.GetArenaLevel(gm.gameData.clubData.gamePoints);

            // Unlike the other branch, only the (Clone) path is looked up here, so the modal must
            // carry that suffix when the own profile is shown.
            GameObject profileSettings = GameObject.Find("OverlayCanvas/ModalPanel(Clone)/PlayerProfileModal(Clone)/TopPanel/ProfileSettingsButton").gameObject;
            // When the modal's back button is active, the settings button is hidden. Otherwise it
            // is shown, the support notification image under TopPanel is refreshed, and a click
            // opens the settings modal.
            if (GameObjectExtensions.GetActive(GameObject.Find("OverlayCanvas/ModalPanel(Clone)/PlayerProfileModal(Clone)/TopPanel/ModalTopPanel/BackButton").gameObject))
            {
                profileSettings.SetActive(false);
            }
            else
            {
                profileSettings.SetActive(true);
                GameManager.Instance().UpdateSupportNotificationImage(GameObject.Find("OverlayCanvas/ModalPanel(Clone)/PlayerProfileModal(Clone)/TopPanel").transform);
                profileSettings.GetComponent<Button>().onClick.AddListener(() =>
                {
                    Instance().ShowSettingsModal();
                });
            }

            // DrawChallangeModalAchievement receives false and the local arena level computed
            // above, not the arena level of the shown club.
            achievementButtonHitbox.GetComponent<Button>().onClick.AddListener(() =>
            {
                DrawChallangeModalAchievement(false, currentArenaLevel);
            });
            achievementButtonHitbox.GetComponent<RemoteButtonAnimator>().SetupRemoteAnimator(achievementButton.GetComponent<Animator>());

            
            // drawFixtureModal takes no arguments. Its button is made visible only in this branch.
            fixturesButtonHitbox.GetComponent<Button>().onClick.AddListener(() =>
            {
                drawFixtureModal();
            });
            
            fixturesButtonHitbox.GetComponent<RemoteButtonAnimator>().SetupRemoteAnimator(fixturesButton.GetComponent<Animator>());
            
            
            // Own profile: achievements and fixtures are shown. Invite and friendly match are
            // hidden because they target another club.
            profileContent.Find("PlayerProfile-InviteBtn").gameObject.SetActive(false);
            achievementButton.gameObject.SetActive(true);
            achievementButtonHitbox.gameObject.SetActive(true);
            fixturesButton.gameObject.SetActive(true);
            fixturesButtonHitbox.gameObject.SetActive(true);
            friendlyMatchButton.gameObject.SetActive(false);
            friendlyMatchButtonHitbox.gameObject.SetActive(false);
            
        }
        
        
        // The shared part for both branches starts here. Values come from clubData, so the own
        // profile shows the local club and another profile shows the other club.
        profileContent.Find("ArenaImage").GetComponent<ArenaImageController>().LoadArenaImageLandscape(arenaLevel);
        
        LoadClanBadge(clubData.clanBadgeID, profileContent.Find("PlayerProfile-ClubBadge"));

        profileContent.Find("PlayerProfile-Points").Find("PlayerProfile-PointsText").GetComponent<Text>().text = clubData.gamePoints.ToString();
        friendlyMatchButton.Find("PlayerProfile-GameInviteButtonText").GetComponent<Text>().text = Translation.GetText("friendly-match");
        
        profileContent.Find("PlayerProfile-ClubNameBar").Find("PlayerProfile-ClubNameText").GetComponent<Text>().text = clubData.clubName;
        // The customer ID is shown as upper-case hexadecimal between a #D prefix and an X suffix.
        // Example: ID 255 becomes ff, then FF, then #DFFX.
        profileContent.Find("PlayerProfile-ClubNameBar").Find("PlayerProfile-CustomerID").GetComponent<Text>().text = $"#D{System.Convert.ToString(clubData.customerID,16).ToUpper()}X";
        clanButton.Find("PlayerProfile-ClanNameText").GetComponent<Text>().text = clubData.clanName;

        // This listener is added in both branches. On the own profile its button and hitbox were
        // hidden above, so it only takes clicks when viewing another club. It closes all modals
        // before opening the friendly modal for the shown club.
        friendlyMatchButtonHitbox.GetComponent<Button>().onClick.AddListener(() =>
        {
            closeAllModals();
            ShowFriendlyModal(true,clubData.customerID);
        
        });
        
        friendlyMatchButtonHitbox.GetComponent<RemoteButtonAnimator>().SetupRemoteAnimator(friendlyMatchButton.GetComponent<Animator>());
        
        // A clanID of 0 means no clan: the clan button and hitbox are hidden and get no handler.
        // Otherwise a click opens the clan leaderboard for that clan ID.
        if (clubData.clanID != 0)
        {
            clanButtonHitbox.GetComponent<Button>().onClick.AddListener(() =>
            {
                ShowClanLeaderboardModal(clubData.clanID);
            });
            clanButtonHitbox.GetComponent<RemoteButtonAnimator>().SetupRemoteAnimator(clanButton.GetComponent<Animator>());
        }
        else
        {
            clanButton.gameObject.SetActive(false);
            clanButtonHitbox.gameObject.SetActive(false);
        }

        // Manager level drives the use counts below. The attribute boosts come from
        // managerLevelUnlocks instead.
        int  managerLevel = clubData.level;
        
        GameObject managerPanels = profileContent.Find("ManagerLevelProfille").gameObject;
        
        Transform managerAttributsPanel = managerPanels.transform.Find("AttributeBoostPanel");
        Transform managerSpecialPanel = managerPanels.transform.Find("SpecialAbilitiesPanel");
        Transform managerTacticalPanel = managerPanels.transform.Find("TacticalChangesPanel");
        
        // The four special-ability cards are Good, Superb, Elite and Legend, in that order; each
        // gets a level label and the same per-match caption.
        managerSpecialPanel.Find("SpecialAbilitiesHeading").GetComponentInChildren<Text>().text = Translation.GetText("special-abilities");
        managerSpecialPanel.Find("GoodCard").Find("Text").GetComponent<Text>().text = Translation.GetText("card-level-good");
        managerSpecialPanel.Find("SuperbCard").Find("Text").GetComponent<Text>().text = Translation.GetText("card-level-superb");
        managerSpecialPanel.Find("EliteCard (1)").Find("Text").GetComponent<Text>().text = Translation.GetText("card-level-elite");
        managerSpecialPanel.Find("LegendCard").Find("Text").GetComponent<Text>().text = Translation.GetText("card-level-legend");
        managerSpecialPanel.Find("GoodCard").Find("Text (2)").GetComponent<Text>().text = Translation.GetText("special-per-match");
        managerSpecialPanel.Find("SuperbCard").Find("Text (2)").GetComponent<Text>().text = Translation.GetText("special-per-match");
        managerSpecialPanel.Find("EliteCard (1)").Find("Text (2)").GetComponent<Text>().text = Translation.GetText("special-per-match");
        managerSpecialPanel.Find("LegendCard").Find("Text (2)").GetComponent<Text>().text = Translation.GetText("special-per-match");
        
        managerAttributsPanel.Find("SpecialAbilitiesHeading").GetComponentInChildren<Text>().text = Translation.GetText("attributes-boost");
        
        managerTacticalPanel.Find("TacticalChangesHeading").GetComponentInChildren<Text>().text = Translation.GetText("tactical-changes");
        managerTacticalPanel.Find("EliteCard (1)").Find("Text (2)").GetComponent<Text>().text = Translation.GetText("special-per-match");
        // Counts are written as an x followed by the number, so 3 uses shows as x3.
        managerTacticalPanel.Find("EliteCard (1)").Find("Text (1)").GetComponent<Text>().text = "x"+Util.GetTacticalChangesUses(managerLevel).ToString();


        // The first argument, 0 to 3, follows the card order Good, Superb, Elite, Legend. Changing
        // the order here means the cards show the wrong counts.
        managerSpecialPanel.Find("GoodCard").Find("Text (1)").GetComponent<Text>().text = "x"+Util.GetSpecialAbilitiesUses(0, managerLevel).ToString();
        managerSpecialPanel.Find("SuperbCard").Find("Text (1)").GetComponent<Text>().text = "x"+Util.GetSpecialAbilitiesUses(1, managerLevel).ToString();
        managerSpecialPanel.Find("EliteCard (1)").Find("Text (1)").GetComponent<Text>().text = "x"+Util.GetSpecialAbilitiesUses(2, managerLevel).ToString();
        managerSpecialPanel.Find("LegendCard").Find("Text (1)").GetComponent<Text>().text = "x"+Util.GetSpecialAbilitiesUses(3, managerLevel).ToString();
            

        managerPanels.transform.Find("ManagerLevelBarTitle").Find("ManagerLevelTitle").GetComponent<Text>().text = Translation.GetText("manager-level");
        managerPanels.transform.Find("ManagerLevelImg").Find("ManagerLevelText").GetComponent<Text>().text = managerLevel.ToString();
        
        // Each boost row's description comes from one chosen attribute per group: Goalkeeping for
        // keepers, and Tackling, Passing, Dribbling, Shooting, Strength and Pace for the outfield
        // groups.
        managerAttributsPanel.Find("ManagerPanelAttributesBoost").Find("PlayerModal-GoalkeeperOutter").Find("PlayerModal-Desc").GetComponent<Text>().text =
            PlayerAttributeFunctions.GetAttributeString(GroupedGKAttributes.Goalkeeping);
        managerAttributsPanel.Find("ManagerPanelAttributesBoost").Find("PlayerModal-TacklingOutter").Find("PlayerModal-Desc").GetComponent<Text>().text =
            PlayerAttributeFunctions.GetAttributeString(GroupedOutfieldAttributes.Tackling);
        managerAttributsPanel.Find("ManagerPanelAttributesBoost").Find("PlayerModal-PassingOutter").Find("PlayerModal-Desc").GetComponent<Text>().text =
            PlayerAttributeFunctions.GetAttributeString(GroupedOutfieldAttributes.Passing);
        managerAttributsPanel.Find("ManagerPanelAttributesBoost").Find("PlayerModal-DribblingOutter").Find("PlayerModal-Desc").GetComponent<Text>().text =
            PlayerAttributeFunctions.GetAttributeString(GroupedOutfieldAttributes.Dribbling);
        managerAttributsPanel.Find("ManagerPanelAttributesBoost").Find("PlayerModal-ShootingOutter").Find("PlayerModal-Desc").GetComponent<Text>().text =
            PlayerAttributeFunctions.GetAttributeString(GroupedOutfieldAttributes.Shooting);
        managerAttributsPanel.Find("ManagerPanelAttributesBoost").Find("PlayerModal-StrengthOutter").Find("PlayerModal-Desc").GetComponent<Text>().text =
            PlayerAttributeFunctions.GetAttributeString(GroupedOutfieldAttributes.Strength);
        managerAttributsPanel.Find("ManagerPanelAttributesBoost").Find("PlayerModal-PaceOutter").Find("PlayerModal-Desc").GetComponent<Text>().text =
            PlayerAttributeFunctions.GetAttributeString(GroupedOutfieldAttributes.Pace);
        
        // Declared outside the loop. Each case sets it to the row to update, and the write after
        // the switch uses whichever name that case chose.
        string outterName = string.Empty;
        
        // Walks the attribute groups from 0 up to GroupCount. Each case pairs its group with the
        // same attribute and row name used for the descriptions above.
        for (int i = 0; i < (int)AttributeGroup.GroupCount; i++)
        {
            int attrValue = 0;
            switch ((AttributeGroup)i)
            {
                case AttributeGroup.GkGroup:
                {
                    attrValue = PlayerAttributeFunctions.GetManagerLevelAttributeBoost(GroupedGKAttributes.Goalkeeping, managerLevelUnlocks);
                    outterName = "PlayerModal-GoalkeeperOutter";
                    break;
                }
                case AttributeGroup.DefGroup:
                {
                    attrValue = PlayerAttributeFunctions.GetManagerLevelAttributeBoost(GroupedOutfieldAttributes.Tackling, managerLevelUnlocks);
                    outterName = "PlayerModal-TacklingOutter";
                    break;
                }
                case AttributeGroup.PasGroup:
                {
                    attrValue = PlayerAttributeFunctions.GetManagerLevelAttributeBoost(GroupedOutfieldAttributes.Passing, managerLevelUnlocks);
                    outterName = "PlayerModal-PassingOutter";
                    break;
                }
                case AttributeGroup.DriGroup:
                {
                    attrValue = PlayerAttributeFunctions.GetManagerLevelAttributeBoost(GroupedOutfieldAttributes.Dribbling, managerLevelUnlocks);
                    outterName = "PlayerModal-DribblingOutter";
                    break;
                }
                case AttributeGroup.AttGroup:
                {
                    attrValue = PlayerAttributeFunctions.GetManagerLevelAttributeBoost(GroupedOutfieldAttributes.Shooting, managerLevelUnlocks);
                    outterName = "PlayerModal-ShootingOutter";
                    break;
                }
                case AttributeGroup.StrGroup:
                {
                    attrValue = PlayerAttributeFunctions.GetManagerLevelAttributeBoost(GroupedOutfieldAttributes.Strength, managerLevelUnlocks);
                    outterName = "PlayerModal-StrengthOutter";
                    break;
                }
                case AttributeGroup.PacGroup:
                {
                    attrValue = PlayerAttributeFunctions.GetManagerLevelAttributeBoost(GroupedOutfieldAttributes.Pace, managerLevelUnlocks);
                    outterName = "PlayerModal-PaceOutter";
                    break;
                }
            }
            // Only a positive boost gets a plus sign; zero and negative values both show 0.
            // Example: 4 shows +4, and -1 shows 0.
            if(attrValue > 0)
            {
                managerAttributsPanel.Find("ManagerPanelAttributesBoost").Find(outterName).Find("PlayerModal-AttrManagerBoost").GetComponent<Text>().text =  $"+{attrValue}";
            }
            else
            {
                managerAttributsPanel.Find("ManagerPanelAttributesBoost").Find(outterName).Find("PlayerModal-AttrManagerBoost").GetComponent<Text>().text =  "0";
            } 

        } 

        //season text
        profileContent.Find("SeasonPanel").Find("WinsBarTitle").Find("WinsTitle").GetComponent<Text>().text = Translation.GetText("profile-season-records");
        profileContent.Find("SeasonPanel").Find("BestSeason").Find("BestSeasonPointsTitle").GetComponent<Text>().text = Translation.GetText("profile-best-season");
        profileContent.Find("SeasonPanel").Find("PreviousSeason").Find("PreviousSeasonPointsTitle").GetComponent<Text>().text = Translation.GetText("profile-previous-season");
        profileContent.Find("SeasonPanel").Find("LegendTrophies").Find("LegendTrophiesTitle").GetComponent<Text>().text = Translation.GetText("profile-season-trophies");

        // The visible info icon and its hitbox are found separately in their two hierarchies under
        // SeasonPanel.
        Transform infoTrans = profileContent.Find("SeasonPanel").Find("InfoButton").transform;
        Transform infoTransHitbox = profileHitboxes.Find("SeasonPanel").Find("InfoButton").transform;

        // The tooltip is created once per draw and anchored to the visible icon. A click only
        // shows that existing tooltip.
        GameObject positionInfoToolTip = ModalToolTipController.Instance().CreateToolTip(Translation.GetText("profile-season-info"), infoTrans);
        
        infoTransHitbox.GetComponent<Button>().onClick.AddListener(() => { ModalToolTipController.Instance().ShowToolTip(positionInfoToolTip, infoTrans); });
        
        infoTransHitbox.GetComponent<RemoteButtonAnimator>().SetupRemoteAnimator(infoTrans.GetComponent<Animator>());

        // A positive best season is the sole test for showing season records: the gray cover is
        // hidden and all three values are shown. Otherwise all three show a dash even if
        // previousSeason or legendTrophies hold values, and the gray cover keeps its current
        // state.
        if (clubData.bestSeason > 0)
        {
            profileContent.Find("SeasonPanel").Find("GrayImage").gameObject.SetActive(false);
            profileContent.Find("SeasonPanel").Find("BestSeason").Find("BestSeasonPoints").GetComponent<Text>().text = clubData.bestSeason.ToString();
            profileContent.Find("SeasonPanel").Find("PreviousSeason").Find("PreviousSeasonPoints").GetComponent<Text>().text = clubData.previousSeason.ToString();
            profileContent.Find("SeasonPanel").Find("LegendTrophies").Find("LegendTrophies").GetComponent<Text>().text = clubData.legendTrophies.ToString();
        }
        else
        {
            profileContent.Find("SeasonPanel").Find("BestSeason").Find("BestSeasonPoints").GetComponent<Text>().text = "-";
            profileContent.Find("SeasonPanel").Find("PreviousSeason").Find("PreviousSeasonPoints").GetComponent<Text>().text = "-";
            profileContent.Find("SeasonPanel").Find("LegendTrophies").Find("LegendTrophies").GetComponent<Text>().text = "-";
        }

        // The rows below are label and value pairs. Some rows show data other than their object
        // names suggest, so identify them by translation key and clubData field, not by name.
        profileContent.Find("PlayerProfile-WinsBar").Find("PlayerProfile-WinsTitle").GetComponent<Text>().text = Translation.GetText("wins");
        profileContent.Find("PlayerProfile-WinsBar").Find("PlayerProfile-WinsText").GetComponent<Text>().text = clubData.wins.ToString();

        profileContent.Find("PlayerProfile-StatsArenaBar").Find("PlayerProfile-StatsArenaText").GetComponent<Text>().text = Translation.GetText("stats-arena");
        profileContent.Find("PlayerProfile-TournamentsArenaBar").Find("PlayerProfile-StatsTournamentsText").GetComponent<Text>().text = Translation.GetText("tournament");
        profileContent.Find("PlayerProfile-TournamentsWins").Find("PlayerProfile-TournamentsWinsTitle").GetComponent<Text>().text = Translation.GetText("fixture-win");
        profileContent.Find("PlayerProfile-TournamentsWins").Find("PlayerProfile-TournamentsWinsText").GetComponent<Text>().text = clubData.tournamentsWon.ToString();
        profileContent.Find("PlayerProfile-TournamentsPlayed").Find("PlayerProfile-TournamentsPlayedTitle").GetComponent<Text>().text = Translation.GetText("tournaments");
        profileContent.Find("PlayerProfile-TournamentsPlayed").Find("PlayerProfile-TournamentsPlayedText").GetComponent<Text>().text = clubData.tournamentsPlayed.ToString();

        profileContent.Find("PlayerProfile-LineUpBar").Find("PlayerProfile-LineUpText").GetComponent<Text>().text = Translation.GetText("squadscreen-tactics");
        profileContent.Find("PlayerProfile-HighestTrophiesBar").Find("PlayerProfile-HighestTrophiesTitle").GetComponent<Text>().text = Translation.GetText("highest-trophies");
        profileContent.Find("PlayerProfile-HighestTrophiesBar").Find("PlayerProfile-HighestTrophiesText").GetComponent<Text>().text = clubData.highestGamePoints.ToString();
        // The row named for matches played shows the card collection: the length of playerData
        // against every card in allPlayerData, for example 37 / 120.
        profileContent.Find("PlayerProfile-MatchesPlayedBar").Find("PlayerProfile-MatchesPlayedTitle").GetComponent<Text>().text = Translation.GetText("card-collection");
        profileContent.Find("PlayerProfile-MatchesPlayedBar").Find("PlayerProfile-MatchesPlayedText").GetComponent<Text>().text = playerData.Length.ToString() + " / " + gm.gameData.allPlayerData.Length.ToString();
        profileContent.Find("PlayerProfile-ThreeGoalBar").Find("PlayerProfile-ThreeGoalTitle").GetComponent<Text>().text = Translation.GetText("three-goal-wins");
        profileContent.Find("PlayerProfile-ThreeGoalBar").Find("PlayerProfile-ThreeGoalText").GetComponent<Text>().text = clubData.winsThreeGoal.ToString();
        profileContent.Find("PlayerProfile-ConsecutiveWinsBar").Find("PlayerProfile-ConsecutiveWinsTitle").GetComponent<Text>().text = Translation.GetText("consecutive-wins");
        profileContent.Find("PlayerProfile-ConsecutiveWinsBar").Find("PlayerProfile-ConsecutiveWinsText").GetComponent<Text>().text = clubData.consecutiveWin.ToString();
        // The row named for consecutive three-goal wins shows the total donations label and
        // clubData.donatedTotal.
        profileContent.Find("PlayerProfile-ConsecutiveThreeWinsBar").Find("PlayerProfile-ConsecutiveThreeWinsTitle").GetComponent<Text>().text = Translation.GetText("profile-total-donations");
        profileContent.Find("PlayerProfile-ConsecutiveThreeWinsBar").Find("PlayerProfile-ConsecutiveThreeWinsText").GetComponent<Text>().text = clubData.donatedTotal.ToString();
        
    }
    
}
