// J12 (friends, share code, linking a device) and J17 (deep links, notifications, rating): the objects of the
// menu scene and the prefabs their code finds by name, as Scenes.cs's tables.
public static partial class Scenes
{
	// The friends tab's search and lists (Clan.showSocialpage, SearchForFriendsCallBack), the news badge's count
	// (UpdateInfoBlob) and the modal tooltip that the profile makes.
	const string MenuSceneJ12 = @"
GameCanvas/ScreenScroller/ClubsScreen/SocialScreenPanel
  SocialPanel/UserConnectedContainer
    Searching: Text
  SocialSearch
    SearchButton: Button
      Text: Text
    InputField: InputField
      Placeholder: Text
  BottomPanel/{FriendsScrollView,SearchListScrollView,ChallengeScrollView}/FriendsPanel/FriendsRow: Button, Image
    RankPanel: Image, SpriteRenderer
      RankText: Text
    {NameText,ClanText,LevelText,PointsText}: Text
    FacebookImage: Image
    Online
    RewardPanel: Button
      RewardText: Text
GameCanvas/ScreenScroller/MainScreen/MainContents/OptionsPanel/UpdatesButton/InfoNotification/Text: Text
ModalToolTip: ModalToolTipController
  TextToolTip/TTPanel/Text: Text
";

	// The link device modals (the settings modal that opens them is J14's), a club's profile (its buttons'
	// hitboxes in the modal, its texts in the layout ModalContents shows: DrawAllPlayerProfileText), the news
	// tab's layout and friend request rows (ShowFixtureListPanel; the activity modal is J14's), and the rating
	// dialog (RateAppManager).
	const string PrefabsJ12 = @"
@ModalController.newOrOldDeviceModal NewOrOldDeviceModal
  TopPanel/ModalTopPanel
    {BackButton,CloseButton}: Button
  DetailsPanel
    LinkDeviceDesc: Text
    {OldDevice,NewDevice}: Button
      Text: Text
@ModalController.linkCodeModal LinkCodeModal: CodeModal
  TopPanel/ModalTopPanel
    {BackButton,CloseButton}: Button
  CodePanel/{LinkDeviceDesc,TimerLabel,CodeText,CountdownLabel}: Text
@ModalController.enterLinkCodeModal EnterLinkCodeModal: EnterLinkCodeModal
  TopPanel/ModalTopPanel
    {BackButton,CloseButton}: Button
  EnterDetailsPanel
    EnterDesc: Text
    SubmitLinkCode: Button
      Text: Text
    CodeInput: InputField
      Placeholder: Text
@ModalController.playerProfileModal PlayerProfileModal
  TopPanel
    ProfileSettingsButton: Button
    SupportNotificationImage/Text: Text
    ModalTopPanel
      TitleText: Text
      {BackButton,CloseButton}: Button
  BottomPanel
    ScrollView/PlayerProfilePanel
      {PlayerProfile-GameInviteButton,PlayerProfile-ClanButton,PlayerProfile-InviteBtn,PlayerProfile-FriendRequestBtn,PlayerProfile-FriendRemoveBtn}: Button, RemoteButtonAnimator
      {PlayerProfile-AchievementButton,PlayerProfile-FixturesBtn,PlayerProfile-DemoteBtn,PlayerProfile-PromoteBtn}: Button, RemoteButtonAnimator
      SeasonPanel/InfoButton: Button, RemoteButtonAnimator
    LoadingPanel
@ModalContentsManager.modalContents[0] PlayerProfileContents
  PlayerProfile-GameInviteButton: Animator
    PlayerProfile-GameInviteButtonText: Text
  PlayerProfile-ClanNameBtn: Animator
    PlayerProfile-ClanNameText: Text
  {PlayerProfile-InviteBtn,PlayerProfile-FriendRequestInvite,PlayerProfile-FriendRequestRemove,PlayerProfile-DemoteBtn,PlayerProfile-PromoteBtn}: Animator
    Text: Text
  {PlayerProfile-AchievementButton,PlayerProfile-FixturesBtn}: Animator
  ArenaImage: ArenaImageController, SpriteRenderer
  PlayerProfile-ClubBadge: Image
  PlayerProfile-Points/PlayerProfile-PointsText: Text
  PlayerProfile-ClubNameBar/{PlayerProfile-ClubNameText,PlayerProfile-CustomerID}: Text
  ManagerLevelProfille
    AttributeBoostPanel
      SpecialAbilitiesHeading: Text
      ManagerPanelAttributesBoost/PlayerModal-{Goalkeeper,Tackling,Passing,Dribbling,Shooting,Strength,Pace}Outter
        {PlayerModal-Desc,PlayerModal-AttrManagerBoost}: Text
    SpecialAbilitiesPanel
      SpecialAbilitiesHeading: Text
      {GoodCard,SuperbCard,EliteCard (1),LegendCard}
        {Text,Text (1),Text (2)}: Text
    TacticalChangesPanel
      TacticalChangesHeading: Text
      EliteCard (1)/{Text (1),Text (2)}: Text
    ManagerLevelBarTitle/ManagerLevelTitle: Text
    ManagerLevelImg/ManagerLevelText: Text
  SeasonPanel
    WinsBarTitle/WinsTitle: Text
    BestSeason/{BestSeasonPointsTitle,BestSeasonPoints}: Text
    PreviousSeason/{PreviousSeasonPointsTitle,PreviousSeasonPoints}: Text
    LegendTrophies/{LegendTrophiesTitle,LegendTrophies}: Text
    InfoButton: Animator
    GrayImage
  PlayerProfile-WinsBar/{PlayerProfile-WinsTitle,PlayerProfile-WinsText}: Text
  PlayerProfile-StatsArenaBar/PlayerProfile-StatsArenaText: Text
  PlayerProfile-TournamentsArenaBar/PlayerProfile-StatsTournamentsText: Text
  PlayerProfile-TournamentsWins/{PlayerProfile-TournamentsWinsTitle,PlayerProfile-TournamentsWinsText}: Text
  PlayerProfile-TournamentsPlayed/{PlayerProfile-TournamentsPlayedTitle,PlayerProfile-TournamentsPlayedText}: Text
  PlayerProfile-LineUpBar/PlayerProfile-LineUpText: Text
  PlayerProfile-HighestTrophiesBar/{PlayerProfile-HighestTrophiesTitle,PlayerProfile-HighestTrophiesText}: Text
  PlayerProfile-MatchesPlayedBar/{PlayerProfile-MatchesPlayedTitle,PlayerProfile-MatchesPlayedText}: Text
  PlayerProfile-ThreeGoalBar/{PlayerProfile-ThreeGoalTitle,PlayerProfile-ThreeGoalText}: Text
  PlayerProfile-ConsecutiveWinsBar/{PlayerProfile-ConsecutiveWinsTitle,PlayerProfile-ConsecutiveWinsText}: Text
  PlayerProfile-ConsecutiveThreeWinsBar/{PlayerProfile-ConsecutiveThreeWinsTitle,PlayerProfile-ConsecutiveThreeWinsText}: Text
  PlayerProfile-LineUp
    FormationText: Text
    Player{1,2,3,4,5,6,7}
      {PlayerName,PlayerRating}: Text
@ModalContentsManager.modalContents[9] NewsContents
@ModalController.friendRequestRow FriendRequestRow: SpriteRenderer
  Heading
    TitleText: Text
    {AcceptButton,RejectButton,ViewProfileButton}/Text: Text
  BodyTextContainer/BodyText: Text
@ModalController.friendRequestRowHitBox FriendRequestRowHitBox
  Heading/{AcceptButton,RejectButton,ViewProfileButtonHitBox}: Button
  BodyTextContainer/BodyText
@ModalController.rateAppModal RateModal: RateAppManager
  {FirstStarWhite,SecondStarWhite,ThirdStarWhite,FourthStarWhite,FifthStarWhite}: Button
  {FirstStarGold,SecondStarGold,ThirdStarGold,FourthStarGold,FifthStarGold}: Button
  {RateButton,DontAskButton,NotNowRate}: Button
    Text: Text
  DPDesc: Text
";
}