// J14 (achievements, Way of the Arena, daily login) and J15 (data packs): the objects their code finds in the menu
// scene and in the modals' prefabs, as MenuScene and Prefabs in Scenes.cs.
public static partial class Scenes
{
	// The Way of the Arena button opens that scene over the menu (gotoWayOfArena, which PackOpening also finds as
	// the scene's one). The modals' rows are drawn in ModalCanvas/ModalContents (MenuSceneJ07).
	const string MenuSceneJ14 = @"
GameCanvas/ScreenScroller/MainScreen/Panel/WayOfArenaButton: gotoWayOfArena, Button -> gotoWayOfArena.goToWayofArena()
";

	// The achievements modal (DrawChallangeModalAchievement, ShowAchievementListPanel: hitbox rows under the modal,
	// visual rows in ModalContents' layout 10, AchievementsRows), the activity modal on its daily login tab
	// (createDailyLoginModal, ShowFixtureListPanel, DailyLogin), the settings modal (ShowSettingsModal; its
	// DataPackButton opens the data pack list) and the data pack list (DataPackListController on the modal,
	// its rows from rowPrefab, ModalContents' layout 14).
	const string PrefabsJ14 = @"
@ModalController.achievementsModal AchievementsModal
  TopPanel/ModalTopPanel
    TitleText: Text
    {BackButton,CloseButton}: Button
  TabsPanel
    {ChallengeButton,AchievementButton}: Button, SpriteRenderer
      Text: Text
  ChallengeArea
    {ChallengeButtonLeft,ChallengeButtonRight}: Button
    {ChallengeArenaLevel,ChallengeArenaName,ChallengesHeadingInfo}: Text
    ChallengeArenaImage: ArenaImageController, SpriteRenderer
  BottomPanel
    AcievementScrollView
      ModalHitboxes/RowHitBox
        {GreenButton,GreyButton}: Button, RemoteButtonAnimator
    ChallengeScrollView
      ModalHitboxes/RowHitBox
        {GreenButtonHitBox,LockedButtonHitBox}: Button, RemoteButtonAnimator
@ModalContentsManager.modalContents[10] AchievementsRows
  RowPanel: Animator
    {StarGold1,StarGold2,StarGold3,StarWhite1,StarWhite2,StarWhite3}
    {TitleText,DescriptionText}: Text
    RewardsPanel
      {RewardsText,CreditsText,LevelText}: Text
      {CreditsTextToast,LevelTextToast}: Text, Toast
      GreenButton: Button, Animator
        Text: Text
      GreyButton
        Text: Text
      tick
@ModalController.activityModal ActivityModal
  TopPanel/ModalTopPanel
    TitleText: Text
    {BackButton,CloseButton}: Button
  TabsPanel
    {NewsButton,DailyLoginsButton,ReplaysButton}: Button, SpriteRenderer
  ReplayButtonPanel
    {ChallengeArenaLevel,ChallengeArenaName,ChallengesHeadingInfo}: Text
    ChallengeArenaImage: ArenaImageController, SpriteRenderer
    {TVButtonLeft,TVButtonRight}: Button
  BottomPanel
    {LoadingPanel,ReplaysScrollView,RewardsContent}
    InfoScrollView/InfoPanel
    DailyLoginContent
      {DailyLoginTitle,DailyLoginInfo}: Text
      Day{1,2,3,4,5,6,7}: Button, SpriteRenderer
        {Tick,BorderHighlight,ParticleEffect}
        OverlayPanel/padlock
        Text: Text
    SocialMediaContainer
      {followYoutubeLink,followTwitterLink,followFBLink,followInstagramLink}: Button
@ModalController.settingsModal SettingsModal
  TopPanel/ModalTopPanel
    TitleText: Text
    {BackButton,CloseButton}: Button
  BottomPanel/ScrollView/SettingsPanel
    SupportNotificationImage
      Text: Text
    LanguageButton: Button
      {LanguageText,LanguageSetText}: Text
    {MusicButton,SfxButton}: Button, SpriteRenderer
      {MusicText,MusicEnabledText,SfxText,SfxEnabledText}: Text
    LinkDeviceButton: Button
      LinkDeviceText: Text
    ChangeNameButton: Button
      Text: Text
    PlayServicesConnectButton: Button, SpriteRenderer
      {PlayServicesText,PlayServicesConnectedText}: Text
    FacebookConnectButton: Button, SpriteRenderer
      {FacebookText,FacebookConnectedText}: Text
    DataPackButton: Button
      Text: Text
    HelpButton: Button
      Text: Text
    RedoTutorialButton: Button
      RedoTutorialText: Text
    AbilitySideButton: Button
      {ControlsText,ControlsEnabledText}: Text
    followFBLink: Button
      FBText: Text
    followTwiiterLink: Button
      TwitterText: Text
    followInstagramLink: Button
      Text: Text
    ReporterButton: Button
      Text: Text
    CdkeyButton: Button
      CDKeyText: Text
    CreditsBtn: Button
      CreditsText: Text
@ModalController.dataPackList DatapackSelectModal3: DataPackListController
  TopPanel/ModalTopPanel
    TitleText: Text
    {BackButton,CloseButton}: Button
  DPCurPackBtn: Button
    Text: Text
  DPCurPackText: Text
  {PackLike,PackDislike}: Button, SpriteRenderer
  PackRating: Text
  BottomPanel
    LoadingPanel
    PlayersScrollView/PlayersPanel
    {NextPage,PreviousPage}: Button
    CurrentPageText: Text
@DataPackListController.rowPrefab DataPackRow: Button
  RowPanel
    NameText: Text
    LevelPanel/LevelText: Text
    SelectButton/Text: Text
@ModalContentsManager.modalContents[14] DataPackPanel
";
}
