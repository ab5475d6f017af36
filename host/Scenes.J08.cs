// The parts of the scenes and prefabs that the jobs J8 (players: player modal, upgrade, transfer list) and
// J16 (settings: club name, language, sound, redeem code, FAQ) reach by taps, as MenuScene and Prefabs.
public static partial class Scenes
{
	// The menu's music source, which the settings' music toggle sets (Settings.MusicEnabled).
	const string MenuSceneJ08 = @"
GameCanvas/ScreenScroller/MainScreen/Audio Source: AudioSource
";

	// The settings modal (ModalController.ShowSettingsModal) and the modals it opens, and the help screen
	// (GameManager.helpScreenPrefab) that HelpController draws the FAQ in; the coins that fly to the top bar when
	// credits change (MatchPrefabController.CoinsFlying).
	const string PrefabsJ08 = @"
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
    SfxButton: Button, SpriteRenderer
      {SfxText,SfxEnabledText}: Text
    ChangeNameButton: Button
      Text: Text
    CdkeyButton: Button
      CDKeyText: Text
    HelpButton: Button
      Text: Text
    LinkDeviceButton: Button
      LinkDeviceText: Text
    DataPackButton: Button
      Text: Text
    PlayServicesConnectButton: Button, SpriteRenderer
      {PlayServicesText,PlayServicesConnectedText}: Text
    FacebookConnectButton: Button, SpriteRenderer
      {FacebookText,FacebookConnectedText}: Text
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
    CreditsBtn: Button
      CreditsText: Text
@ModalController.changeNameModal ChangeNameModal
  TopPanel/ModalTopPanel
    TitleText: Text
    {BackButton,CloseButton}: Button
  BottomPanel
    NameInput: InputField
    SaveButton: Button
      AmountText: Text
@ModalController.cdKeyModal CDKeyModal
  TopPanel/ModalTopPanel
    TitleText: Text
    {BackButton,CloseButton}: Button
  BottomPanel
    CodeInput: InputField
    SubmitButton: Button
@ModalController.languagesModal LanguagesModal
  TopPanel/ModalTopPanel
    TitleText: Text
    {BackButton,CloseButton}: Button
  BottomPanel/ScrollView/LanguagesPanel/LanguageButton: Button
    Text: Text
@Resources/CoinsFlyingBillboard CoinsFlyingBillboard: ParticleSystem
@GameManager.helpScreenPrefab HelpScreen: HelpController
  TopPanel/SupportNotificationImage/Text: Text
  BottomPanel/ScrollView/FAQPanel
    FAQHeading/Text: Text
    FAQRow
      {TitleText,AnswerText}: Text
";
}
