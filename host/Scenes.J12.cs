// J12 (friends, share code, linking a device) and J17 (deep links, notifications, rating): the objects of the
// menu scene and the prefabs their code finds by name, as Scenes.cs's tables.
public static partial class Scenes
{
	// The friends tab's search and lists (Clan.showSocialpage, SearchForFriendsCallBack), the modal rows'
	// layouts (ModalContentsManager) and the modal tooltip that the profile makes.
	const string MenuSceneJ12 = @"
GameCanvas/ScreenScroller/ClubsScreen/SocialScreenPanel
  SocialPanel/UserConnectedContainer
    Searching: Text
    NoFriendsText: Text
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
ModalCanvas/ModalContents: ModalContentsManager
ModalToolTip: ModalToolTipController
  TextToolTip/TTPanel/Text: Text
";

	// The settings modal (as far as ShowSettingsModal reads it) and the link device modals.
	const string PrefabsJ12 = @"
@ModalController.settingsModal SettingsModal
  TopPanel/ModalTopPanel
    TitleText: Text
    {BackButton,CloseButton}: Button
  BottomPanel/ScrollView/SettingsPanel
    SupportNotificationImage/Text: Text
    LanguageButton: Button
      {LanguageText,LanguageSetText}: Text
    MusicButton: Button, SpriteRenderer
      {MusicText,MusicEnabledText}: Text
    LinkDeviceButton: Button
      LinkDeviceText: Text
    ChangeNameButton: Button
      Text: Text
    PlayServicesConnectButton: Button, SpriteRenderer
      {PlayServicesText,PlayServicesConnectedText}: Text
    FacebookConnectButton: Button, SpriteRenderer
      {FacebookText,FacebookConnectedText}: Text
    {DataPackButton,HelpButton,ReporterButton}: Button
      Text: Text
    SfxButton: Button, SpriteRenderer
      {SfxText,SfxEnabledText}: Text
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
    CdkeyButton: Button
      CDKeyText: Text
    CreditsBtn: Button
      CreditsText: Text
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
";
}
