// The scenes of the start, built in code: there are no scene files here. Each builder makes the objects
// that the start code looks up by name (GameObject.Find, transform.Find), empty but for the game's own
// components that the code gets from them; the public Unity-object fields of those components, which a
// scene would set in the editor, get blank objects of their type (Fill). The tests use these too.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scenes
{
	/// <summary>Name under which the first scene (the splash) is registered.</summary>
	public const string Splash = "Splash";

	/// <summary>Registers a builder for the first scene and for every scene name the code loads.</summary>
	public static void RegisterAll()
	{
		SceneManager.Register(Splash, BuildSplash);
		SceneManager.Register("GeneratedMenu", BuildMenu);
		SceneManager.Register("Match", BuildMatch);
		Resources.Prefabs = ResourcePrefab;
		// Opened over the menu.
		SceneManager.Register(MenuSceneChanger.PackSceneName, BuildPack);
		SceneManager.Register(MenuSceneChanger.UpgradeSceneName, BuildUpgrade);
		SceneManager.Register(MenuSceneChanger.WayOfArenaSceneName, BuildWayOfArena);
	}

	/// <summary>The first scene: the publisher logos, the SplashController, which loads "GeneratedMenu", and the Loader,
	/// which puts the GameControl that lives through every scene after in it once.</summary>
	public static void BuildSplash()
	{
		Build("Canvas/GameLevelOne",
			"Canvas/SoccerManager",
			"Canvas/ClashFootball",
			"Canvas/ParticleFlash",
			"SplashController", typeof(SplashController),
			"Loader", typeof(Loader));
	}

	/// <summary>
	/// The menu scene: GameManager signs in and syncs, then draws the menu over the loading screen. Its objects
	/// are those of MenuScene, the prefabs' contents those of Prefabs.
	/// </summary>
	public static void BuildMenu()
	{
		Build(Table(All("MenuScene")));
		GameObject.Find("SceneManager/CameraAnchor/MenuCamera").tag = "MainCamera";
	}

	// The objects the menu code finds by name or path (GameObject.Find, transform.Find) and the components it gets
	// from each, read from the code of the start (drawInitialScreens and what it calls, hideSplashScreen, ...).
	// A line is an object's name or a path ("A/B" makes B a child of A), then ": " and the component types;
	// an indented line is a child of the line above it with less indentation; "Slot{1,2}" stands for Slot1 and Slot2;
	// a line that ends "-> Type.Method(ARG)" wires its Button's onClick to that method, as the editor does (EditorCall);
	// "Type(field=VALUE)" sets a field (or property) of that component to the value the editor gave it, before it wakes.
	// A scene's table is the constant of its name and every constant whose name begins with it (All), one a job's part
	// (the jobs' parts are at the end of this file).
	const string MenuScene = @"
InitScreen
  LoadingBar
    LoadingBarInner
    LoadingBarText: Text
SceneManager: MenuPrefabController, RedrawGeneratedMenu
  CameraAnchor/MenuCamera: Camera
PersistantCanvas: Canvas
  PrefabController: MatchPrefabController
GeneralCanvas
  InfoBox: InfoBox
  ToastText: Text, Toast
ModalGeneralCanvas/ToastText: Text, Toast
Settings: Settings, AjaxRequest
Translation: Translation
MenuGlobals: PlayerAbilityImageController, ClanImageController, KitImageController, CountryFlagImageController, PlayerDropDownController, PowerCardDropDownController, PowerCardImageController, ShareController
OverlayCanvas
  ModalController(Clone): ModalController
  ToolTip: ToolTipController
    TextToolTip
      TTPanel: Text
  NavigationBarSlide: CanvasGroup
    NavImageLayer
      SquadImage
        NewPlayerNotificationImage: Text
      ClubImage
        JoinNotificationImage
        MsgNotificationImageGreen: SpriteRenderer
        MsgNotificationImage: SpriteRenderer
      ShopImage
        ShopNotificationImage
        ShopNotificationBlob: Text
  ClubOverlay
    ClubHeading
      ClubHeading-HostingFriendly
        Club-HostingFriendly-Message{1,2}: Text
      ClubHeading-Default
    {Club-MessageBar,TabsPanel,LeaguePackPanelCollect,LeaguePackPanelOpen,LeaguePackPanelCountdown}
  ClickBlock
TouchInput: MobileInput
GameCanvas/ScreenScroller: ScreenController
  MainScreen
    MainContents
      UserInfo
        SupportNotificationImage
        Info
          ClubName: Text
          BadgeImage: Image
          ProfileButton: Button
          TrophyPanel/TrophyPoints: Text
          Name: Text
        Panel/SettingsButton (1): Button
      MainPacks
        FreePack: PackOnClick, SpriteRenderer, Button
          FreePack-{Title,Open,NextIn,Timer-Digital,Timer-Digital-seconds}: Text
        GoalPack: PackOnClick, SpriteRenderer, Button
          GoalPack-{Title,Open,NextInText,ToOpenText}: Text
          GoalPackImage: SpriteRenderer
          GoalPack-ProgressBar
            GoalPack-ProgressInner: Image
          GoalPack-NextIn: Text
          GoalPack-{Ball,ProgressGrid}
          GoalPack-Timer-Digital: Text
          GoalPack-Timer-Digital-seconds: Text
      OptionsPanel
        AchievementsButton: Button
          AchievementsNotification: Text
        LeaderboardsButton: Button
        UpdatesButton: Button
          InfoNotification
        TVScreenButton: Button
    Panel
      CareerButton: Text, Button, MPButton
      ComingsoonButton: Text
      TournamentsButton: Text, Button
      {FriendliesButton,ArenaName,ArenaLevel}: Text
      ArenaInfo
        ArenaLevel: Text
        ArenaImageTemplate: Button
      BackgroundArenaImage: ArenaImageController, SpriteRenderer
    CardSlots
      PackSlot{1,2,3,4}: Text
        Text
    Vid-FacebookButtons
      FacebookButton
      WatchButtonMainScreen
        Connect Text: Text
      MiniDivisionsButton
      DivisionsButton: Button
        DivisionsTimer: Text
        DivisionsText: Text
        DivisionsButtonText: Text
        DivisionPosition: Text
        Image: ArenaImageController, SpriteRenderer
        ArrowUp
    TutorialPanel
  ShopScreenScroll/ScrollView/Viewport/Content
    CoinsBuySection
      credits_fistful: Button
        {Credits,Title,Price}Text: Text
      credits_wallet: Button
        {Credits,Title,Price}Text: Text
      credits_stack: Button
        {Credits,Title,Price}Text: Text
      credits_briefcase: Button
        {Credits,Title,Price}Text: Text
      credits_vault: Button
        {Credits,Title,Price}Text: Text
      credits_mountain: Button
        {Credits,Title,Price}Text: Text
    CashBuySection
      WatchButtonShopBottom/Connect Text: Text
      Shop-CashSlot1: Button, ShopCashActions(cashLevel=1)
        CashSlotName: Text
      Shop-CashSlot2: Button, ShopCashActions(cashLevel=2)
        CashSlotName: Text
      Shop-CashSlot3: Button, ShopCashActions(cashLevel=3)
        CashSlotName: Text
    CardPacksSection
      Shop-PackSlot1: Button, ShopBuyPack(packLevel=5)
        PackSlot1-{Name,Amount,ArenaName}: Text
      Shop-PackSlot2: Button, ShopBuyPack(packLevel=6)
        PackSlot2-{Name,Amount,ArenaName}: Text
      Shop-PackSlot3: Button, ShopBuyPack(packLevel=7)
        PackSlot3-{Name,Amount,ArenaName}: Text
    KitBuySection
      Kits{Pagination,Row1,Row2}
    ShopSpecialOffer
  SquadScreen/ScrollView/Viewport/Content
    SquadList
    SwapList
      SwapBoxText: Text
    TacticsPitchTemplate
      SubBenchImage
      TacticsHeading/Panel
        NewFeature{-NewText,TextHeading}: Text
      playerbox{0,1,2,3,4,5,6}
      FormationPitch
        Formation
          box0
          TacticsCircles
            TacticsCirclePanel{0,1,2,3,4}
          box{1,2,3,4}
      TacticsCards
        TacticsCardPanel{0,1,2,3,4}
    SquadHeading
      Squad{Collection,FilterNoPlayer}Text: Text
  ClubsScreen
    Club-Tabs
      ClubsTabOn: SpriteRenderer
      ClubsTab: SpriteRenderer, Text, Button, Image
      FriendsClubTab: Text, Button, Image
        FBNotificationImage
    Club-InClubScreen
    Club-NotInClubScreen
    Club-SubTabs
      ClanTabs
        {Clubs,CreateClub,SearchClub}Tab
          Locked
      SocialTabs
        FriendsButton: Button, Image
          Text: Text
        Friends{SearchTab,Challenge}Button: Button, Image
          Text: Text
    Club-CantJoinScreen
      ClubsLockedScreen
        Club{UnlocksText,UnlocksText1,-LowLevel-description}: Text
    SocialScreenPanel
      SocialPanel
        UserConnectedContainer
          InviteButton: Text, Button
          {InviteText,FriendsHeading,Searching,LoaderImage}
        ConnectContainer
          FacebookScreen
            FreePackText: Text
          FacebookConnectPanel
            Button: Button, Text
            Text: Text
          SkipLoginButton: Button
            Text: Text
      SocialSearch
      BottomPanel
        {Friends,SearchList,Challenge}ScrollView
        LoadingPanel/Text: Text
  ChallengeScreen
    BottomPanel
      ScrollView
        NoChallengePanel
    Tournaments
      ScrollView
        TournamentsPanel
          WorldCupWins
      TournamentTreePanel: ArenaImageController, SpriteRenderer, Animator
      WaitingForPlayersPanel
SocketClient: SocketClient
Clan: Clan, AjaxRequest
Multiplayer: PhotonMultiplayer
  TempInitScreen/LoadingBar
    LoadingBarInner
    LoadingBarText: Text
Tournaments: Tournaments
GameManager: GameManager, PackOpening, UpgradePlayer, IAPManager, Tactics, MenuSceneChanger, PushNotifications, AjaxRequest
  kitPageIconOff: SpriteRenderer
  loadingActionScreen/Panel/LoadingPanel/LoadingText: Text
AudioPlayer: AudioSource, AudioSource, MatchAudioController
{ShopCashHeading,ShopHeadingPlayerCardPacks,ShopHeadingCardPacks,NewCardTimeTitle,Shop-PackOpeningInfo,ShopHeading-Credits,ShopHeading-Kits,CardCollectionHeadingText,TacticsHeadingText,SubsHeading}: Text
GameCanvas/ScreenScroller/SquadScreen/ScrollView/Viewport/Content/TacticsPitchTemplate/ChooseKitButton: Button
  KitImage: SpriteRenderer
Subs-InfoButton: Button
GameCanvas/ScreenScroller/SquadScreen/ScrollView/Viewport/Content/TacticsPitchTemplate/TrainingMatchButton: Button
  Text: Text
  Trainingheading: Text
GameCanvas/ScreenScroller/SquadScreen/ScrollView/Viewport/Content/TacticsPitchTemplate/BoostButton: Button
  {Text,BoostNotification}: Text
FormationButtonLeft: Button
FormationButtonRight: Button
SquadCountText: Text
ButtonCardFlip: Button
  Text: Text
FormationText: Text
ButtonPosition: Button
  Text: Text
ButtonFilter: Button
  Text: Text
  Image: CardImageController, SpriteRenderer
Tl-Timer-Digital: Text
Tl-Timer-Digital-Seconds: Text
FreePackImage{1,2}: SpriteRenderer
DivisionModal/Currentleaguepanel
  TimeRemaining: Text
  Image
ShopHeading1Text
";
	// Not on MenuGlobals: PlayerCardImageController, whose Start whitens two 4096 x 4096 atlases pixel by pixel, half a gigabyte of colours here.

	// The attributes on the back of the squad's and the pack's player cards (PlayerCard), which both prefabs hold.
	const string CardBackAttributes = @"
  CardTemplateAttributesOutfieldSquadReverse
    PlayerModal-{Tackling,Passing,Strength,Shooting,Pace,Dribbling}Outter
      PlayerModal-Desc: Text
      PlayerModal-Attr: SpriteRenderer
        PlayerModal-AttrValue: Text
  CardTemplateAttributesGKSquadReverse
    PlayerModal-{Goalkeeping,Passing,Strength,Pace}Outter
      PlayerModal-Desc: Text
      PlayerModal-Attr: SpriteRenderer
        PlayerModal-AttrValue: Text";

	// What the code finds inside the copies it makes of a prefab: "@Type.field Name" names the prefab field (or
	// fields, "@Type.a,Type.b Name"; "@Prefab>Type.field" only in the prefab named Prefab; "@Type.field[i]" element i of an
	// array field) and the prefab's name (its copies are "Name(Clone)"), "@Resources/path Name"
	// a prefab the code loads with Resources.Load; the lines below it are its contents, as in MenuScene. The code
	// also reaches children by index (GetChild): their order is kept, and names the code never uses are made up.
	const string Prefabs = @"
@Loader.gameControl GameControl: GameControl
@ModalController.modalPanel ModalPanel: Button
@ModalController.noCreditsModal NoCreditsModal
  TopPanel/ModalTopPanel
    TitleText: Text
    {BackButton,CloseButton}: Button
  BottomPanel
    MessageText: Text
    ShopButton: Button
      Text: Text
@ModalController.genericModal GenericModal
  BottomPanel
    MessageText: Text
    {YesButton,NoButton}: Button
      Text: Text
@SeController.playerPreview PlayerPreview
  Model: Animator
  Line: LineRenderer
@SeController.playerDetailsPrefab PlayerDetails
  ClickHitbox: SubPitchButton, PlayerPitchButton, BoxCollider2D
    NameText: Text
    FeetCircle: SpriteRenderer
  SelectableRing
  Highlight
    Fill: SpriteRenderer
    InnerBorder: MeshRenderer
    Glow
    OuterBorder: MeshRenderer
  Circle: PlayerDetailsCircleController, CanvasGroup
    FeetCircle: SpriteRenderer
    LevelPanel: SpriteRenderer
      PanelShadow: SpriteRenderer
      LevelText: Text
    Highlight: SpriteRenderer, Animator
    FitnessPanel: SpriteRenderer
      FitnessLevel{0,1,2,3,4}: SpriteRenderer
    RechargeFill1: SpriteRenderer, Animator, Image
    RechargeFill2: SpriteRenderer
    OppPlayerSwingometer: OppositionSwingometer
    RechargeFireflies: ParticleSystem
  SelectedAction: SpriteRenderer
  TargetEffectDashed: SpriteRenderer
@PlayerModelGenerator.tallPrefab,PlayerModelGenerator.mediumPrefab,PlayerModelGenerator.shortPrefab,PlayerModelGenerator.mediumShortPrefab,PlayerModelGenerator.mediumTallPrefab Player
  Model: Animator
    {Kit,Skin,Hair}: SkinnedMeshRenderer
    Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1/Bip01 Neck
      Bip01 R Clavicle/Bip01 R UpperArm/Bip01 R Forearm/Bip01 R Hand/Bip01 R Finger0
      Bip01 L Clavicle/Bip01 L UpperArm/Bip01 L Forearm/Bip01 L Hand
@MatchInitializer.matchControllerObj PitchHolder: SeController
@SeController.newBallPrefab BallSprite
  {BallVisual,BallShadow,BallEyeTarget}
  ParticlesBallTrail: ParticleSystem
@SeController.goalPopup,SeController.savedPopup,SeController.missedPopup,SeController.hitPostPopup,SeController.timeoutPopup,SeController.countDownPopup Popup: Animator
  Text: Text, Outline
@SeController.popUpGameText popUpGameText: Animator
  Title: Text, Outline
  Subtitle: Text
@Tactics.matchCirclePrefab matchCirclePrefab
  Text: Text
  Image: SpriteRenderer
  Levelbox: SpriteRenderer
    LevelText: Text
  FitnessPanel/FitnessLevel{0,1,2,3,4}: SpriteRenderer
  Position: Text
@GameManager.endMatchScreen EndMatchScreen
  ChallengePanel
    {Challenge,ChallengeText}: Text
  BottomPanel/ContinueButton: PanelSlideAnimator, Button, SpriteRenderer
    Text: Text
    CountDownObject
  TrophiesPanel
    {Trophies,TrophiesText}: Text
  RewardPanel: PanelSlideAnimator
    CashWonPanel
      {RewardText,LimitText,CashWonText}: Text
      LimitOverlay
    GoalsScoredPanel
      {LeagueGoalsText,GoalsScoredText}: Text
    PackWon
      PackImage: PackImageController, Image
      NoPackOverlay
      PackText: Text
  CreditsWonPanel
    {CreditsWonText,WinText,LoseText}: Text
  HomePanel: SpriteRenderer
    HomeWinner: Text
      Fireworks: ParticleSystem
    {HomeScore,HomeName}: Text
  AwayPanel: SpriteRenderer
    AwayWinner: Text
      Fireworks: ParticleSystem
    {AwayScore,AwayName}: Text
  {DrawText,PenaltiesScore}: Text
  MatchStats{1,2,3,4}
@GameManager.endMatchStatsPanel EndMatchStatsPanel: Animator
  FireWorksHomeController/Fireworks Home: ParticleSystem
  FireWorksAwayController/Fireworks Away: ParticleSystem
  {HomeStat,AwayStat,Name}: Text
  {HomeProportion,AwayProportion}: Image
@SeController.tackleResolutionBarPrefab TackleResolutionBar: TackleResolution
  Bars/BarHolder
    {BarLeft,BarRight}: SpriteRenderer
    LeftBox/AttrLeftBox: SpriteRenderer
      Value: Text
    RightBox/AttrRightBox: SpriteRenderer
      Value: Text
@Resources/TournamentRowPanel TournamentRowPanel
  TitleText: Text
  PanelBack: ArenaImageController, SpriteRenderer
  PlayersNumberText: Text
  PrizePanel
    Prize: Text
    Trophies/Amount: Text
    CoinsCash
      CoinAmount: Text
      CashAmount: Text
    Cards
      Good/Amount: Text
      Superb/Amount: Text
      Elite/Amount: Text
  EntryPanel
    {Entry,Credits}Text: Text
    LockedButton
    GreenButton: Text, Button
  Rules: Text
  TournamentRules
    Line1
      Cards
        {Legend,Elite,Superb,Good}
      Nationality
        Text
      Position
        {Defence,Midfield,Attack}
      Arena
        Text: Text
    Line2
      Cards
        MaxUseText: Text
        {Legend,LegendText,Elite,EliteText,Superb,SuperbText,Good,GoodText}
    Line3
      Cards
        {Level,ManagerPoints}
    Line4/Rules
      Time/Text: Text
      ExtraTime/Text: Text
      Goals/Text: Text
@MenuPrefabController.topBar TopBar2
  TopBarLayer1
    TopBarCoinImage: Button
    TopBarCashImage: Button
    TopBarLevelButtonImage: Button -> GameManager.DrawManagerScreen(1)
  TopBarLevelPanel: ManagerPointsController
    TopBarLevelInner
      LevelBarSprite: Image
  TopBar{Level,Points}Text: Text
  TopBarLayer2
    TopBarCashText: Text
    TopBarCoinsText: Text
@GameManager.TacticPlayerCard TacticPlayerCard: Animator, PlayerCard, Button
  PlayerWarning
  Tactic-Opt-Box
  NewCard: Inactive
  CardTemplate-Fitness
    FitnessLevel{1,2,3,4,5}: SpriteRenderer
  ImageHolder
    CardTemplate-Image: SpriteRenderer
  CardTemplate-Background: CardImageController, Image
    Shadow: SpriteRenderer
  Panel: Image
  CardTemplate-{Name,Position,Level}: Text
  Ability1: Image
  Ability2
  CardTemplate-Image: SpriteRenderer
  CardTemplate-ProgressBar" + CardBackAttributes + @"
  MPTextToast: Text, Toast
@PackOpening.playerCardObjectPrefab,UpgradePlayer.playerCardObjectPrefab,GameManager.PlayerCard PlayerCard: Animator, PlayerCard, Button
  PlayerWarning
  Tactic-Opt-Box
  CardTemplate-Fitness
    FitnessLevel{1,2,3,4,5}: SpriteRenderer
  ImageHolder
    CardTemplate-Image: SpriteRenderer
  CardTemplate-Background: CardImageController, Image
    Shadow: SpriteRenderer
    Shadows/{CardBackImage,Shadow1,Shadow2,Shadow3,Shadow4}: SpriteRenderer, CardImageController
  Panel: Image
  CardTemplate-{Name,Position}: Text
  CardTemplate-Level: Text, Animator
  MPTextToast: Text, Toast
  Ability1: Image
  Ability2
  CardTemplate-Image: SpriteRenderer
  CardTemplate-ProgressBar
  NewCard
    NewCardText: Text" + CardBackAttributes + @"
@PackOpening.cashCardObjectPrefab,PackOpening.creditsCardObjectPrefab MoneyCard
  CardTemplate-Background/Shadows/{CardBackImage,Shadow1,Shadow2,Shadow3,Shadow4}: SpriteRenderer
@PackOpening.cardProgressBarPrefab CardProgressBar
  CardTemplate-LevelOutterImage: ProgressBarController, SpriteRenderer
    ProgressBarInner: SpriteRenderer
    ProgressBarInnerContainer: SpriteRenderer
  {xp,CardTemplate-LevelProgress,CashCreditText,XPText}: Text
  {CashImage,CreditsImage}
@Resources/ManagerLevelBillboard ManagerLevelBillboard: ParticleSystem
@Resources/CashFlyingBillboard CashFlyingBillboard: ParticleSystem
@Tactics.tacticsCirclePrefab TacticsPitchPlayerCircle
  Text: Text
  Image: SpriteRenderer
@GameManager.kitPageIcon kitPageIcon: Button, Text, SpriteRenderer
@GameManager.kitBuySlot kitBuySlot: Button
  KitImage: SpriteRenderer
  Text: Text
  {Unlocked,LockedImage,CoinImage}
@PlayerCard.progressBarPrefab CardTemplateProgressBarSmall
  CardTemplate-LevelOutterImage: ProgressBarController, SpriteRenderer
    ProgressBarInner: SpriteRenderer
    ProgressBarInnerContainer: SpriteRenderer
  xp: Text
  CardTemplate-LevelProgress: Text
  Image: SpriteRenderer
  Shimmer
@PlayerCard>PlayerCard.progressBarPrefab CardTemplateProgressBar
  CardTemplate-LevelOutterImage: ProgressBarController, SpriteRenderer
    ProgressBarInner: SpriteRenderer
    ProgressBarInnerContainer: SpriteRenderer
  xp: Text
  CardTemplate-LevelProgress: Text
  Image: SpriteRenderer
  Shimmer
@MatchCardCycler.powerCardPrefab powerCardPrefab: CanvasGroup, AbilityObjectTimer
  BackgroundPanel: Image
    NamePanel
      NameText: Text
    LevelPanel
      LevelText: Text
    AbilityIcon: Image
  CooldownGreyLayer1: Image, CanvasGroup
  CooldownGreyTimer1: Image, CanvasGroup
";

	static Dictionary<string, object[]> prefabs;

	/// <summary>The paths and component types of a table (see MenuScene) in the form Build takes.</summary>
	/// <summary>The table of a scene or of the prefabs: the constant of that name and those whose names begin with it, joined.</summary>
	static string All(string name)
	{
		string all = "";
		foreach (FieldInfo field in typeof(Scenes).GetFields(BindingFlags.NonPublic | BindingFlags.Static)) {
			if (field.IsLiteral && field.Name.StartsWith(name)) {
				all += "\n" + (string)field.GetValue(null);
			}
		}
		return all;
	}

	/// <summary>
	/// A button's onClick entry as the editor makes it ("Type.Method(ARG)"): the method of the Type component on the
	/// button's object or a parent, else of the scene's one, called with ARG (converted to the parameter's type).
	/// </summary>
	public class EditorCall : MonoBehaviour
	{
		public string call;

		void Awake()
		{
			GetComponent<Button>().onClick.AddListener(Run);
		}

		void Run()
		{
			int dot = call.IndexOf('.'), open = call.IndexOf('(');
			Type type = TypeNamed(call.Substring(0, dot));
			string arg = call.Substring(open + 1, call.Length - open - 2);
			MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
				.First(m => m.Name == call.Substring(dot + 1, open - dot - 1) && m.GetParameters().Length == (arg.Length > 0 ? 1 : 0));
			Component target = null;
			for (Transform t = transform; t != null && target == null; t = t.parent) {
				target = t.GetComponent(type);
			}
			Type parameter = arg.Length > 0 ? method.GetParameters()[0].ParameterType : null;
			object[] args = parameter == null ? null : new[] { parameter.IsEnum ? Enum.Parse(parameter, arg) : Convert.ChangeType(arg, parameter, CultureInfo.InvariantCulture) };
			method.Invoke(method.IsStatic ? null : target ?? Object.FindObjectOfType(type), args);
		}
	}

	static object[] Table(string table)
	{
		var items = new List<object>();
		var stack = new List<KeyValuePair<int, string[]>>();
		foreach (string raw in table.Split('\n')) {
			string line = raw.TrimEnd();
			if (line.Trim().Length == 0) {
				continue;
			}
			int depth = line.Length - line.TrimStart().Length;
			while (stack.Count > 0 && stack[stack.Count - 1].Key >= depth) {
				stack.RemoveAt(stack.Count - 1);
			}
			string[] wired = line.Trim().Split(new[] { " -> " }, 2, StringSplitOptions.None);
			string[] parts = wired[0].Split(new[] { ": " }, 2, StringSplitOptions.None);
			var paths = new List<string>();
			foreach (string parent in stack.Count > 0 ? stack[stack.Count - 1].Value : new[] { "" }) {
				foreach (string name in Expand(parts[0])) {
					paths.Add(parent.Length > 0 ? parent + "/" + name : name);
				}
			}
			stack.Add(new KeyValuePair<int, string[]>(depth, paths.ToArray()));
			foreach (string path in paths) {
				items.Add(path);
				if (parts.Length > 1) {
					foreach (string name in parts[1].Split(',')) {
						// "Type(field=VALUE)": a value the editor set on that component's field.
						string[] typeAndValue = name.Trim().TrimEnd(')').Split('(');
						items.Add(TypeNamed(typeAndValue[0]));
						if (typeAndValue.Length > 1) {
							items.Add(new FieldValue { text = typeAndValue[1] });
						}
					}
				}
				if (wired.Length > 1) {
					items.Add(new EditorCall { call = wired[1] });
				}
			}
		}
		return items.ToArray();
	}

	/// <summary>A value set in the editor on a field of the component before it ("Type(field=VALUE)" in a table).</summary>
	class FieldValue
	{
		public string text;
	}

	/// <summary>"Slot{1,2,3}" stands for Slot1, Slot2 and Slot3 (one such group a name).</summary>
	static IEnumerable<string> Expand(string name)
	{
		int open = name.IndexOf('{'), close = name.IndexOf('}');
		if (open < 0) {
			return new[] { name };
		}
		var names = new List<string>();
		foreach (string part in name.Substring(open + 1, close - open - 1).Split(',')) {
			names.Add(name.Substring(0, open) + part + name.Substring(close + 1));
		}
		return names;
	}

	static Type TypeNamed(string name)
	{
		Type found = typeof(GameManager).Assembly.GetType(name) ?? typeof(Scenes).GetNestedType(name);
		foreach (Type t in typeof(Object).Assembly.GetExportedTypes()) {
			if (found == null && t.Name == name && typeof(Component).IsAssignableFrom(t)) {
				found = t;
			}
		}
		if (found == null) {
			throw new ArgumentException("No component type " + name);
		}
		return found;
	}

	/// <summary>
	/// The match scene: MatchInitializer makes the match controller ("PitchHolder", SeController) from its prefab
	/// and sets the match screens up; the objects are those of MatchScene.
	/// </summary>
	public static void BuildMatch()
	{
		Build(Table(All("MatchScene")));
	}

	// The objects MatchInitializer and SeController find by name, as MenuScene. Play starts on the menu camera, the
	// only one on (SeController.Start, ToggleToCamera): the shot, keeper and replay cameras start off.
	const string MatchScene = @"
MatchInitializer: MatchInitializer
MatchCanvas
  Audio Source: AudioSource, MatchMusicLoopController
  PenaltiesHeader: MatchPenaltiesBars, Animator
    {Home,Away}Panel: SpriteRenderer
      ManagerName: Text
      ManagerLevel/Text: Text
    {Home,Away}PensScore
      Pen{1,2,3,4,5}: Image
  3DShootUI
    ShotPowerBar: ShotPowerBar, CanvasGroup
      {BarFill,BarFillLocked}: Image
      ShootingAttrBox: SpriteRenderer
        {ShootingAttrVal,ShootingTopText}: Text
    ShotAttrBox
      {ShootingAttrVal,ShootingTopText}: Text
      Background: SpriteRenderer
    SwipeArrow
    SwipeTutPointer
  3DKeeperUI
    KeeperPowerBar: ShotPowerBar, CanvasGroup
      {BarFill,BarFillLeft,BarFillRight,BarFillLeftReflex,BarFillRightReflex,BarFillLocked}: Image
      KeeperAttrBox: SpriteRenderer
        {KeeperAttrVal,KeeperTopText}: Text
    KeeperUI
    SwipeTutPointer
  PensCoinFlip: CoinFlipController
    CoinFlip: MeshRenderer
    {DrawText,WinnerName}: Text
  ReplayUI
  HomeMatchSlots: Animator
    PlayerCardBar
      LeftPlayerCard
        PlayerCardHolder: PlayerBottomBarController, Text
      RightPlayerCard
        PlayerCardHolder: PlayerBottomBarController
      TackleBar
        {Left,Right}TackleBar
          ProgressBar: SpriteRenderer
          AbilityParticles: ParticleSystem
      TackleAttributeInfo
        {AttrTopLeftText,AttrTopRightText}: Text
        AttrLeftBox: SpriteRenderer, Animator
          AttrLeftVal: Text
        AttrRightBox: SpriteRenderer, Animator
          AttrRightVal: Text
      ChangeTacticsButton: Button, MatchTacticsController
        RemainingPanel/RemainingText: Text
    AbilityButtons: AbilityButtonController
      Background
      Button: BoxCollider2D, Animator
        AbilityIcon: SpriteRenderer, Image
        AbilityText: Text
        SelectedHighlight
        3DCollider: BoxCollider
        KeyboardButtonImage: SpriteRenderer
        AbilityUses: Text
    PitchShootButton
      KeyboardButtonImage: SpriteRenderer
      ShootButtonFill
      ShootFlames: ParticleSystem
      ShootButtonImage
      TutPointer
  TacticsCanvas
    TacticsBackground/Modal
      BottomPanel
        PauseTimer: PauseTimerController
          TimerText: Text
          TimerFill: Image
        FormationPitch/Formation
          box{0,1,2,3,4}
          TacticsCircles/TacticsCirclePanel{0,1,2,3,4}
        FormationButtons/Formation{0,1,2,3,4,5}: SpriteRenderer, Button
          FormationText: Text
      TopPanel/ModalTopPanel/CloseButton: Button
      {ChangeTacticsButton,UndoTacticsButton}: Button
  OppTacticsBox: Animator
    PauseTimer: PauseTimerController
      TimerText: Text
      TimerFill: Image
  MatchHeader: Animator
    Background: SpriteRenderer
  MatchPlayers
    HomePlayer: SpriteRenderer
      Home{Player,Clan}Name: Text
      HomeClanBadge: Image
    AwayPlayer: SpriteRenderer
      Away{Player,Clan}Name: Text
      AwayClanBadge: Image
    {Home,Away}Text: Text
  ShotAimer: SwingometerController
    AimerShootButton: SwingometerButton
      ShotButtonTimer: PauseTimerController
        TimerText: Text
        TimerFill: Image
      KeyboardButtonImage: SpriteRenderer
      GoalKeeperImage: SpriteRenderer
        KeeperAttrBox: SpriteRenderer
          {KeeperAttrVal,KeeperTopText}: Text
      ShootingAttrBox: SpriteRenderer
        {ShootingAttrVal,ShootingTopText}: Text
      Image: Image, SpriteRenderer
      ShootText: Text
    PointerArrow
      PotentialArrow: SpriteRenderer
      PowerArrow: SpriteRenderer
      PowerShotFlames: ParticleSystem
      AccurateShotTrail: ParticleSystem
      ArrowImage: SpriteRenderer
    Sweetspots
      {InGoalRight,InGoalLeft}/Zone/ZoneSprite: SpriteRenderer
      {SweetSpotRight,SweetSpotLeft}
        Zone/ZoneSprite: SpriteRenderer
        {LeftParticles,RightParticles}: ParticleSystem
      {SweetSpotLeftGlow,SweetSpotRightGlow}: Animator
  TauntCanvas
  PauseTimer: PauseTimerController
    TimerText: Text
    TimerFill: Image
TauntBackground
  Taunt{9,10,11,12,13,14}: Text
{HomeTauntBubble,AwayTauntBubble,HomeTaunt,AwayTaunt,HomeTextTaunt,AwayTextTaunt,TauntButton}
OppPanel
  {OppManagerName,ManagerLevel,TrophiesText}: Text
PlayerPanel
  {PlayerManagerName,ManagerLevel,TrophiesText}: Text
MatchArenaIntro
  Arena{Name,Level}: Text
MatchPlayers
  {Home,Away}Text: Text
  HomePlayer
    Home{Player,Clan}Name: Text
    HomeClanBadge: Image
  AwayPlayer
    Away{Player,Clan}Name: Text
    AwayClanBadge: Image
SpectatorCount
UICamera: Camera, Animator
PersistantCanvas: Canvas
SkipTutorialButton: Button
SpectatorLeaveButton
PitchInput: PitchInputHandler
Replay{Speed,Pause}Button
MatchActions: PitchActionsHandler, TutorialUI
PitchSwipe: LineRenderer, MatchBallSwipe
ShotCircleCalculator
  AttrBoxPos
  TargetZone: MeshRenderer
PassCircle: CanvasGroup
  Colours: CanvasGroup
    Colour{0,1,2,3}: Image
  Progress: CanvasGroup
MenuGlobals: PlayerAbilityImageController, ClanImageController
SceneManager/CameraAnchor/MenuCamera: Camera, Animator
ShootingCamera/Gimble/Camera: Camera(enabled=false)
GoalkeeperCamera/Gimble/Camera: Camera(enabled=false)
  KeeperSwipe: LineRenderer, MatchKeeperSwipe
ReplayCamera/Gimble/Camera: Camera(enabled=false)
AudioPlayer: AudioSource, AudioSource, AudioSource, MatchAudioController
FrameImageLeft: Animator
FrameImageRight: Animator
EffectsController: PitchEffects
HomeScoreImage: SpriteRenderer
AwayScoreImage: SpriteRenderer
{Home,Away}Underline: SpriteRenderer
PlayerGenerator: PlayerModelGenerator
LeftPlayerAbilitySlot: MatchCardCycler
Time: Text, Animator
MoscowPitch(Clone)
  Snow: ParticleSystem
{Home,Away}Score: Text
";

	/// <summary>
	/// The pack opening scene, opened over the menu: PackSceneManager hands it to the GameManager's PackOpening,
	/// which links the objects of PackScene. The materials a scene gives its renderers are set before it wakes.
	/// </summary>
	public static void BuildPack()
	{
		Build(Table(All("PackScene")));
		GameObject.Find("Podium/PodiumBase").GetComponent<MeshRenderer>().materials = new[] { Mat("PodiumWhite"), Mat("PodiumGlow"), Mat("PodiumBase") };
		GameObject.Find("AnimatedPieces/CardCountBox").GetComponent<MeshRenderer>().materials = new[] { Mat("CardCounter") };
		GameObject.Find("PackAnchor/Pack/PackModel").GetComponent<SkinnedMeshRenderer>().sharedMaterial = Mat("Pack");
		Build("PackSceneManager", typeof(PackSceneManager), "PackSceneManager/PackCamera", typeof(Camera));
	}

	static Material Mat(string name)
	{
		return (Material)Blank(typeof(Material), name, null);
	}

	// The objects PackOpening.SetupObjectLinks finds by name or index (GetChild), as MenuScene.
	const string PackScene = @"
AnimatedPieces: Animator
  CardCountBox: MeshRenderer
    CountPanel
      CountText: Text
      Spinner
  NewCardStar
  SummaryCanvas: CanvasScaler
    Summary: CanvasGroup
      Text: Text
      PackImage: PackImageController, Image
      Contents
        SummaryRow{0,1,2,3}
          PackSummaryElement{0,1,2,3,4}
            SummaryCard: Animator
            Text: Text
    SummaryBackground
    DatapackText: Text
    NewPackText: Text
  {CashAnchor,CoinAnchor,ArrowAnchor}: Animator
Podium
  {PlayerAnchor,PrevPlayerAnchor}
  PodiumBase: MeshRenderer
NextCardAnchor/Anchor
CurrentCardAnchor
  Anchor
  NewCardBurst: ParticleSystem
PreviousCardAnchor/Anchor
PackAnchor/Pack: Animator
  PackModel: PackAppearance, SkinnedMeshRenderer
CardDataBox/CardData
  ProgressBarAnchor
  AddedAmount: Text
PlayerGenerator: PlayerModelGenerator
Ground
  {Confetti,Fireworks}: ParticleSystem
  Fireworks/FireworkBursts: ParticleSystem
";

	/// <summary>
	/// The player upgrade scene, opened over the menu: UpgradeSceneManager hands it to the GameManager's
	/// UpgradePlayer, which links the objects of UpgradeScene; the podium's materials are set before it wakes.
	/// </summary>
	public static void BuildUpgrade()
	{
		Build(Table(All("UpgradeScene")));
		GameObject.Find("Podium/PodiumBase").GetComponent<MeshRenderer>().materials = new[] { Mat("PodiumWhite"), Mat("PodiumGlow"), Mat("PodiumBase") };
		Build("UpgradeSceneManager", typeof(UpgradeSceneManager), "UpgradeSceneManager/UpgradeCamera", typeof(Camera));
	}

	// The objects UpgradePlayer finds by name or index, as MenuScene.
	const string UpgradeScene = @"
AnimatedPieces: Animator
  SummaryCanvas
Podium
  PlayerAnchor
  PodiumBase: MeshRenderer
  ChargeEffect: ParticleSystem
    ChargeSparks: ParticleSystem
  BurstEffect: ParticleSystem
  {UpgradeGlow,UpgradeSunburst}: SpriteRenderer
CurrentCardAnchor
  Anchor
  {NewCardBurst,LevelTextSparkles}: ParticleSystem
  CardGlowOverlay: CardImageController, SpriteRenderer
CardDataBox/CardData/ProgressBarAnchor/CardProgressBar
  CardTemplate-LevelOutterImage: ProgressBarController, SpriteRenderer
    {ProgressBarInner,ProgressBarInnerContainer}: SpriteRenderer
  CardTemplate-LevelProgress: Text
PlayerGenerator: PlayerModelGenerator
FaderCanvas: CanvasScaler
Databoxes: CanvasScaler
  LoadingSpinner
  Attributes/Contents/AttributeRow{0,1,2,3,4,5}: UpgradeAttributeRow
    PlayerModal-Desc: Text
    PlayerModal-Attr: SpriteRenderer
      PlayerModal-AttrValue: Text
    PlayerModal-AttrChange/Text: Text
    ProgressBackground/ProgressCurrent: SpriteRenderer
  Abilities/AbilityBox{0,1}
    AbilityIcon: Image
    AbilityName: Text
    AbilityInfo/AbilityAttr{0,1,2}: UpgradeAbilityBox
      AttrImage: SpriteRenderer
      {AttrName,AttrCurr,AttrIncrease}: Text
";

	/// <summary>
	/// The Way of the Arena scene, opened over the menu (gotoWayOfArena): the objects of WayOfArenaScene and, on
	/// the scroller, one node of ArenaNode per arena node of the config (the scene's nodes, which PodiumData
	/// matches to the config by dataID and draws at its start; ClaimArenaNodeCallback finds them by name).
	/// </summary>
	public static void BuildWayOfArena()
	{
		Build(Table(All("WayOfArenaScene")));
		var ids = new List<string>();
		foreach (ArenaLevelData node in GameManager.Instance().configData.arenaLevelData) {
			ids.Add(node.ArenaLevelID.ToString());
		}
		foreach (string id in ids) {
			// One node at a time: "{ids}" in a line's wiring is the node's own id.
			BuildUnder(GameObject.Find("ArenaScroller").transform, Table(ArenaNode.Replace("{ids}", id)));
		}
		foreach (string id in ids) {
			// As a scene sets them: the node's id, and the serialized list empty.
			PodiumData podium = GameObject.Find("ArenaNode" + id).GetComponent<PodiumData>();
			podium.dataID = int.Parse(id);
			podium.currentFriendIds = new List<int>();
		}
	}

	// The objects the arena code finds by name (GameManager.10/11, ArenaSceneController), as MenuScene.
	const string WayOfArenaScene = @"
ArenaSceneController: ArenaScene.ArenaSceneController
  SceneChangerBlocker
ArenaScroller: ArenaScreenScroller
Directional-Light-WOTA: Light
ArenaOverlayCanvas/UiOverlay(Clone)/TrophiesBox/Trophy-Amount: Text
";

	// The parts of a node that PodiumData.setData finds by path. A reward (PlayerCard, Coins, Cash: a collider the
	// scene's raycaster hits, switched off by PodiumData on nodes not reached) claims the node when tapped, wired as
	// the editor does (nothing in the code calls GameManager.ClaimArenaNode).
	const string ArenaNode = @"
ArenaNode{ids}: PodiumData, BoxCollider
  Info
    PlayerCard: BoxCollider, Animator, Button -> GameManager.ClaimArenaNode({ids})
      DonationCardOringal
        CardTemplate-Background: CardImageController, SpriteRenderer
          Shadow: CardImageController, SpriteRenderer
        CardTemplate-Image: SpriteRenderer
    Coins: BoxCollider, Animator, Button -> GameManager.ClaimArenaNode({ids})
      CoinAmount: Text
    Cash: BoxCollider, Animator, Button -> GameManager.ClaimArenaNode({ids})
      CashAmount: Text
    FriendsHolder
    Trophies/Amount: Text
    Lock
    NodeNumber: Text, Animator
    TutorialHand-PlayMatch-Node: Animator
";

	/// <summary>The menu is drawn and the loading screen (InitScreen) is hidden.</summary>
	public static bool MenuIsUp()
	{
		GameManager gm = GameManager.Instance();
		return gm != null && gm.initialScreensDrawn && GameObject.Find("InitScreen") == null;
	}

	// ---- building ----

	/// <summary>Blank objects per array field of a Unity-object type; art (sprites, textures, clips, ...) is
	/// indexed by ids (abilities, flags, kits), so those arrays get as many as the largest id the code uses.</summary>
	const int ArrayBlanks = 4, ArtBlanks = 256;

	/// <summary>
	/// Makes the objects named by the path strings ("A/B/C" makes A, its child B and B's child C), each with the
	/// component types that follow its path. As in a loaded scene, the fields of the game's components are set
	/// before any Awake, and every object exists before the components wake.
	/// </summary>
	public static void Build(params object[] items)
	{
		BuildUnder(null, items);
	}

	static GameObject BuildUnder(Transform root, object[] items)
	{
		GameObject first = null;
		var made = new Dictionary<string, GameObject>();
		var parts = new List<KeyValuePair<GameObject, Type>>();
		var calls = new List<KeyValuePair<GameObject, string>>();
		var values = new Dictionary<int, List<string>>();
		GameObject current = null;
		foreach (object item in items) {
			if (item is string path) {
				current = Make(root, path, made);
				first = first ?? current;
			} else if (item is EditorCall wiring) {
				calls.Add(new KeyValuePair<GameObject, string>(current, wiring.call));
			} else if (item is FieldValue value) {
				if (!values.ContainsKey(parts.Count - 1)) {
					values[parts.Count - 1] = new List<string>();
				}
				values[parts.Count - 1].Add(value.text);
			} else {
				parts.Add(new KeyValuePair<GameObject, Type>(current, (Type)item));
			}
		}
		// Inactive while its components are added and filled, so that Awake comes after the fields are set.
		var holders = new List<GameObject>();
		foreach (var part in parts.Concat(calls.Select(c => new KeyValuePair<GameObject, Type>(c.Key, typeof(EditorCall))))) {
			if (!holders.Contains(part.Key)) {
				holders.Add(part.Key);
				part.Key.SetActive(false);
			}
		}
		for (int i = 0; i < parts.Count; i++) {
			Component c = parts[i].Key.AddComponent(parts[i].Value);
			Fill(c);
			foreach (string value in values.ContainsKey(i) ? values[i] : new List<string>()) {
				// A field, or a property the editor shows as one (Text.text).
				string name = value.Substring(0, value.IndexOf('=')), text = value.Substring(value.IndexOf('=') + 1);
				FieldInfo field = c.GetType().GetField(name);
				PropertyInfo property = field == null ? c.GetType().GetProperty(name) : null;
				object set = Convert.ChangeType(text, field != null ? field.FieldType : property.PropertyType, CultureInfo.InvariantCulture);
				if (field != null) {
					field.SetValue(c, set);
				} else {
					property.SetValue(c, set);
				}
			}
		}
		foreach (var call in calls) {
			call.Key.AddComponent<EditorCall>().call = call.Value;
		}
		foreach (GameObject go in holders) {
			go.SetActive(true);
		}
		return first;
	}

	static GameObject Make(Transform root, string path, Dictionary<string, GameObject> made)
	{
		GameObject parent = root == null ? null : root.gameObject;
		string sofar = "";
		foreach (string name in path.Split('/')) {
			sofar = sofar.Length == 0 ? name : sofar + "/" + name;
			GameObject go;
			if (!made.TryGetValue(sofar, out go)) {
				// Every object gets a RectTransform, as under a canvas; a RectTransform is a Transform as well.
				go = new GameObject(name, typeof(RectTransform));
				if (parent != null) {
					go.transform.SetParent(parent.transform, false);
				}
				made[sofar] = go;
			}
			parent = go;
		}
		return parent;
	}

	/// <summary>
	/// Gives each public field of a Unity-object type (GameObject, Transform, Text, Image, Sprite, ...) that is
	/// still empty a blank object of its type, named after the field; arrays get a few. Fields of the game's own
	/// types are left to the code, which finds or sets them itself.
	/// </summary>
	public static void Fill(Component component)
	{
		foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
			Type type = field.FieldType;
			if (Unset.Contains(" " + component.GetType().Name + "." + field.Name + " ")) {
				continue;
			}
			if (type.IsArray && IsEngineObject(type.GetElementType())) {
				if (field.GetValue(component) == null) {
					// An element that Prefabs gives ("@Type.field[i]") is that prefab; the others are blanks.
					string key = component.GetType().Name + "." + field.Name + "[";
					int count = IsArt(type.GetElementType()) ? ArtBlanks : ArrayBlanks;
					LoadPrefabs();
					foreach (string indexed in prefabs.Keys.Where(k => k.StartsWith(key))) {
						count = Math.Max(count, int.Parse(indexed.Substring(key.Length).TrimEnd(']')) + 1);
					}
					Array blanks = Array.CreateInstance(type.GetElementType(), count);
					for (int i = 0; i < count; i++) {
						GameObject prefab = prefabs.ContainsKey(key + i + "]") ? PrefabOf(key + i + "]") : null;
						blanks.SetValue(prefab == null ? Blank(type.GetElementType(), field.Name + i, component) : type.GetElementType() == typeof(GameObject) ? prefab : (Object)prefab.GetComponent(type.GetElementType()), i);
					}
					field.SetValue(component, blanks);
				}
			} else if (IsEngineObject(type)) {
				string key = component.GetType().Name + "." + field.Name;
				if ((Object)field.GetValue(component) == null && (PrefabOf(PrefabName(component) + ">" + key) ?? PrefabOf(key)) is GameObject prefab) {
					field.SetValue(component, type == typeof(GameObject) ? prefab : prefab.GetComponent(type));
				} else if ((Object)field.GetValue(component) == null) {
					field.SetValue(component, Blank(type, field.Name, component));
				}
			}
		}
	}

	/// <summary>The name of the prefab a component of a prefab is in ("Name>Type.field" in Prefabs is for that prefab only).</summary>
	static string PrefabName(Component component)
	{
		Transform t = component.transform;
		while (t.parent != null && t.parent.gameObject != shelf) {
			t = t.parent;
		}
		return t.parent == null ? "" : t.name;
	}

	// Public fields in which the code keeps its own state, set and tested for null by it: a scene leaves them empty.
	const string Unset = " SeController.lastInPossession SeController.lastHighlightedPlayer SeController.lastPlayerHoldingBall SeController.currentPopup SeController.shootingOppPlayerCircle ModalController.activeModalPanel GameManager.helpScreen ";

	static GameObject shelf;

	/// <summary>
	/// The blank prefab a Resources.Load of this path gets: the one "@Resources/path" gives in Prefabs, else an empty
	/// one (a model, such as an arena's pitch, that the code only places).
	/// </summary>
	public static Object ResourcePrefab(string path)
	{
		return PrefabOf("Resources/" + path) ?? PrefabOf("Resources/", path);
	}

	/// <summary>
	/// The blank prefab with the contents Prefabs gives for this field ("Type.field"), or null. Prefabs are
	/// kept on an inactive shelf, out of the scene and kept through scene loads, as assets are; their copies are made active.
	/// </summary>
	static GameObject PrefabOf(string field, string emptyName = null)
	{
		LoadPrefabs();
		object[] items = emptyName == null ? null : new object[] { emptyName };
		if (items == null && !prefabs.TryGetValue(field, out items)) {
			return null;
		}
		if (shelf == null) {
			shelf = new GameObject("Prefabs");
			shelf.SetActive(false);
			Object.DontDestroyOnLoad(shelf);
		}
		return BuildUnder(shelf.transform, items);
	}

	/// <summary>The blocks of Prefabs by their keys, read once.</summary>
	static void LoadPrefabs()
	{
		if (prefabs == null) {
			prefabs = new Dictionary<string, object[]>();
			foreach (string block in All("Prefabs").Split('@')) {
				if (block.Trim().Length > 0) {
					int space = block.IndexOf(' ');
					foreach (string key in block.Substring(0, space).Split(',')) {
						prefabs[key] = Table(block.Substring(space + 1));
					}
				}
			}
		}
	}

	static bool IsArt(Type type)
	{
		return type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type);
	}

	static bool IsEngineObject(Type type)
	{
		return typeof(Object).IsAssignableFrom(type) && type.Assembly == typeof(Object).Assembly;
	}

	static Object Blank(Type type, string name, Component owner)
	{
		if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
			if (type.IsAbstract) {
				return null;
			}
			// The table may have made it already (as the owner's child of that name), with the components it needs.
			Transform made = owner.transform.Find(name);
			GameObject go = made != null ? made.gameObject : new GameObject(name, typeof(RectTransform));
			go.transform.SetParent(owner.transform, false);
			if (type == typeof(GameObject)) {
				return go;
			}
			return go.GetComponent(type) ?? go.AddComponent(type);
		}
		ConstructorInfo ctor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
		if (ctor == null) {
			return null;
		}
		Object blank = (Object)ctor.Invoke(null);
		blank.name = name;
		return blank;
	}

	// ---- J02 ----
	// J2's part of the scenes (the tables' form is as above): what the menu draws once the tutorial is complete
	// (drawInitialScreens: the shop's no-offers section, hidden there), and the screen a tutorial game ends on. The
	// Play button (CareerButton, MPButton) is in MenuScene.
	const string MenuSceneJ02 = @"
GameCanvas/ScreenScroller/ShopScreenScroll/ScrollView/Viewport/Content/NoShopSection
";

	// What GameManager.drawTutorialStageEndScreen and updateTutorialStars find in the tutorial's end screen.
	const string PrefabsJ02 = @"
@GameManager.endTutorialStageScreen EndTutorialStageScreen
  ContinueButton: Button
    Text: Text
  TutorialProgressBar
    Tutorial-ProgressInner: SpriteRenderer
    Tutorial-ProgressText: Text
  TutStar{1,2,3}: Animator
  {MainText,DescriptionText}: Text
";

	// ---- J03 ----
	// J3's part of the match scene: the ability button's own button and its 3D collider's (MatchAbilityButton.Start
	// adds the listeners that run AbilityButtonController.AbilityIconClicked; PitchInputHandler's raycast looks for
	// MatchAbilityButton on what it hits).
	const string MatchSceneJ03 = @"
MatchCanvas/HomeMatchSlots/AbilityButtons/Button: Button, MatchAbilityButton
  3DCollider: Button
";

	// ---- J05 ----
	// The parts of the scenes and prefabs that the jobs J5 (squad and tactics: a swap through a card's options, the
	// formation and the deck) and J6 (packs: the free pack, the pack slots, the shop's packs) reach by taps, as
	// MenuScene and Prefabs. The pack scene's clip events are J8's AnimationEvents table.
	// The squad screen's deck buttons, under the tactics panel where Tactics finds them (tacticsSwapPlayer,
	// cancelPlayerSwap); the swap box a swapped card waits in (tacticsSwapPlayer: SwapList's button cancels, the
	// SwapBox holds the card, cancelPlayerSwap stops its drag, which starts from MovingCard); the shop part that
	// the menu hides once the tutorial is done (drawInitialScreens).
	const string MenuSceneJ05 = @"
GameCanvas/ScreenScroller/SquadScreen/ScrollView/Viewport/Content
  TacticsPitchTemplate/DeckSelection
    DeckButton{1,2,3}: Button
    DeckButton{1,2,3}Dud: Button
  SwapList: Button
    SwapBox: SwappableCard
GameCanvas/ScreenScroller/ShopScreenScroll/ScrollView/Viewport/Content/NoShopSection
MovingCard
";

	// The pack slots' packs (drawPackSlots): not started (its tap opens the pack modal), counting down, ready
	// (its tap opens it); and the pack modal (ModalController.showPackModal) with its Open and Unlock buttons.
	const string PrefabsJ05 = @"
@GameManager.packSlotUnlock,GameManager.packSlotLocked PackSlotLocked: Button, PackModalController
  ArenaText: Text
  StartUnlockImage/Text: Text
  Text (1): Text
  PackLocked-{Hour,Hour-letter,Sec,Sec-letter}: Text
  PackImage: PackImageController, Image
@GameManager.packSlotCountDown PackSlotCountDown: Button, PackModalController
  {OpenNowText,CreditText,Pack-Timer-Digital,Pack-Timer-Digital-Seconds}: Text
  {Panel,Clockface,CreditImage,BackPanelImage}
  PackImage: PackImageController, Image
@GameManager.packSlotOpen PackSlotOpen: Button, ShopBuyPack
  Text: Text
  PackImage: PackImageController, Image
@ModalController.packModal PackModal
  TopPanel/ModalTopPanel
    TitleText: Text
    {BackButton,CloseButton}: Button
  BottomPanel
    CardAmount: Text
    OpenButton: Button
      AmountText: Text
    UnlockButton: Button
      Text: Text
";

	// ---- J07 ----
	// The parts of the menu and its prefabs that the shop (J7) and the manager level (J9) reach: the special offer,
	// the kit modals and their rows, and the manager level screen that the top bar's level opens.
	// The modals' scroll rows are drawn in ModalCanvas/ModalContents (ModalContentsManager, found by ModalController).
	// The shop's special offer (GameManager.drawInitialScreens, "Offer Promotions"): the texts and pictures it fills,
	// its price images (special_offer_1..3, picked by child index), its countdown (CountdownTimer) and its Button,
	// which buys "special_offer_" + price point; the cash bundles' amounts it copies (editor text, set by no code);
	// the shop's nav notification (UpdateShopSpecialOfferdNotificationImg).
	const string MenuSceneJ07 = @"
ModalCanvas/ModalContents: ModalContentsManager
GameCanvas/ScreenScroller/ShopScreenScroll/ScrollView/Viewport/Content
  CashBuySection
    Shop-CashSlot1/CashAmount: Text(text=100)
    Shop-CashSlot2/CashAmount: Text(text=1000)
    Shop-CashSlot3/CashAmount: Text(text=10000)
  ShopSpecialOffer: Button
    {Title,SubHeading}: Text
    CardPackItem
      CardPackImage: PackImageController, Image
      InfoPanel/CardText: Text
      ItemName: Text
    ValueStar
      {ValueText,StarAmount}: Text
    {CoinItem,CashItem}
      Image: PackImageController, Image
      {Amount,ItemName}: Text
    PriceImage/special_offer_{1,2,3}
    OfferTimer: CountdownTimer
      {HoursMinutes,Seconds}: Text
OverlayCanvas/NavigationBarSlide/NavImageLayer/ShopImage/ShopNotificationImage/Text: Text
";

	// The kit bought from a shop slot (ModalController.ShowBuyKitModal, GameManager.BuyKitCallback), the kits worn
	// (ShowChooseKitModal, KitImageController: the three slots and the rows of ModalContents index 13), and the
	// manager level screen (GameManager.DrawManagerScreen, ManagerLevelUpScreen).
	const string PrefabsJ07 = @"
@ModalController.buyKitModal BuyKitModal
  TopPanel/ModalTopPanel
    TitleText: Text
    CloseButton: Button
  BottomPanel
    KitImage: SpriteRenderer, Animator
    ParticlesFireflies-BuyKit: ParticleSystem
    BuyKit
      KitPrice: Text
      CoinImage
      SelectKit: Text
      BuyKitButton: Button
@ModalController.chooseKitModal ChooseKitModal
  TopPanel/ModalTopPanel
    TitleText: Text
    CloseButton: Button
  BottomPanel
    SelectedKit{1,2,3}: SpriteRenderer, Animator, Button
      Image: SpriteRenderer
    ScrollView
      ModalHitboxes
        RowHitBox: Button
@ModalContentsManager.modalContents[13] ChooseKitRows
  KitRow: SpriteRenderer
    Image: SpriteRenderer
@GameManager.managerLevelUpScreen ManagerLevelUpScreen: ManagerLevelUpScreen, AjaxRequest
  {LevelUpText,LevelUpTextDesciption}: Text
  ManagerLevelImg/ManagerLevelText: Text
  PtsPanel
    PtsResetButton: Button, Animator
      Text: Text
    PtsTotal: Text
  SpecialAbilitiesPanel
    {SpecialAbilitiesHeading,SpecialAbilitiesDescription}: Text
    {GoodCard,SuperbCard,EliteCard (1),LegendCard}
      {Text,Text (1),Text (2)}: Text
  AttributeBoostPanel
    {SpecialAbilitiesHeading,AttributeBoostDescription}: Text
    ManagerPanelAttributesBoost/PlayerModal-{Goalkeeper,Tackling,Passing,Dribbling,Shooting,Strength,Pace}Outter
      {PlayerModal-Desc,PlayerModal-AttrManagerBoost}: Text
      {Plus,minus}: Button
  TacticalChangesPanel
    {TacticalChangesHeading,TacticalChangesDescription}: Text
    EliteCard (1)/{Text (1),Text (2)}: Text
  CloseButton: Button
    Text: Text
";

	// ---- J08 ----
	// The parts of the scenes and prefabs that the jobs J8 (players: player modal, upgrade, transfer list) and
	// J16 (settings: club name, language, sound, redeem code, FAQ) reach by taps, as MenuScene and Prefabs; and
	// what Unity does beside the taps there: objects a scene holds switched off (Inactive) and the events that
	// an Animator's clips call when a trigger starts them (AnimationEvents).
	// The upgrade scene's animator runs the clips whose events UpgradeSceneManager forwards to UpgradePlayer.
	const string UpgradeSceneJ08 = @"
AnimatedPieces: AnimationEvents
";

	// The pack scene's animator as well: a new club's first pack is opened before anything else.
	const string PackSceneJ08 = @"
AnimatedPieces: AnimationEvents
";

	// The events of the upgrade and pack scenes' clips: "Object Trigger: Type.Method, ..." (AnimationEvents).
	const string AnimationEventsJ08 = @"
AnimatedPieces Reposition: PackSceneManager.DoneOpeningPack
AnimatedPieces PullCard: PackSceneManager.DoneShowingCard
AnimatedPieces Summary: PackSceneManager.DrawPackSummaryScreen, PackSceneManager.DoneShowingSummary
AnimatedPieces AnimateUpgrade: UpgradeSceneManager.StartProgressBarDecreasing, UpgradeSceneManager.MakePlayerCharge, UpgradeSceneManager.MakePlayerBurst, UpgradeSceneManager.PlayParticleBursts, UpgradeSceneManager.DoneAnimatingPlayer
AnimatedPieces ShowAbilities: UpgradeSceneManager.DoneAnimatingAbilities
";

	// The menu's music source, which the settings' music toggle sets (Settings.MusicEnabled); the shop's
	// transfer list slots, which drawTransferList fills once the tutorial is done.
	const string MenuSceneJ08 = @"
GameCanvas/ScreenScroller/MainScreen/Audio Source: AudioSource
GameCanvas/ScreenScroller/ShopScreenScroll/ScrollView/Viewport/Content/PlayerCardsSection
  Shop-PlayerCard{1,2,3}: Animator
  Shop-PlayerCard{1,2,3}-text: Text
";

	// The parts the player modal and the transfer list's player modal both hold (PlayerModal.FillPlayerModal).
	const string PlayerModalParts = @"
  TopPanel/ModalTopPanel
    TitleText: Text
    {BackButton,CloseButton}: Button
  CardTemplate-Background: CardImageController, SpriteRenderer
  CardTemplate-Header
    {CardTemplate-Name,CardTemplate-Type}: Text
    CardTemplate-Country: SpriteRenderer
  CardTemplate-Image: SpriteRenderer
  CardTemplate-InfoBar
    CardTemplate-PositionOutter/CardTemplate-PlayStyle: Text
    CardTemplate-PosDesc: Text
    CardTemplate-LevelOutter/CardTemplate-Level: Text
  CardTemplate-ProgressBar
  CardTemplate-Abilities
    Cost
      Text: Text
      Attack
      CardTemplate-Fitness/FitnessLevel{1,2,3,4,5}: SpriteRenderer
      {EnergyTitle,EnergyRecovery,EnergyDeduction}: Text
      {Energy-InfoButton,Club-InfoButton}: Button
      AttackStatBox
  CardTemplate-Attributes
  CardTemplate-Footer";

	// The squad cards' option panels (PlayerDropDownController), the player modal and the transfer list's
	// player modal with its buy buttons (ModalController.showPlayerModal, showShopPlayerModal) and their parts
	// (PlayerModal); the modals the settings modal (J14's table) opens, and the help screen
	// (GameManager.helpScreenPrefab) that HelpController draws the FAQ in.
	const string PrefabsJ08 = @"
@PlayerDropDownController.dropDownSquadInfoPrefab DropDownSquadInfo
  CardTemplateInfoButton: Button
    Text: Text
  CardTemplateUseButton: Button
    Text: Text
@PlayerDropDownController.dropDownSquadUpgradePrefab DropDownSquadUpgrade
  CardTemplateInfoButton: Button
    {Text,Text (1)}: Text
  CardTemplateUseButton: Button
    Text: Text
@PlayerDropDownController.dropDownTacticsInfoPrefab DropDownTacticsInfo
  CardTemplateInfoButton: Button
    Text: Text
@PlayerDropDownController.dropDownTacticsUpgradePrefab DropDownTacticsUpgrade
  CardTemplateInfoButton: Button
    {Text,Text (1)}: Text
@PlayerDropDownController.dropDownPlayerRequestInfoPrefab DropDownRequestInfo
  CardTemplateInfoButton: Button
    Text: Text
  CardTemplateRequestButton: Button
    Text: Text
@PlayerDropDownController.overlay DropDownOverlay: Button
@ModalController.playerModal PlayerCardModal: PlayerModal" + PlayerModalParts + @"
@ModalController.shopPlayerModal PlayerCardShopModal: PlayerModal" + PlayerModalParts + @"
  {BuyPlayer,BuyPlayerMulti}/Image: Button
  ParticlesFireflies-BuyPlayer: ParticleSystem
@PlayerCardShopModal>PlayerModal.progressBarPrefab CardTemplateProgressBar
  CardTemplate-LevelOutterImage: ProgressBarController, SpriteRenderer
    {ProgressBarInner,ProgressBarInnerContainer}: SpriteRenderer
  {xp,CardTemplate-LevelProgress}: Text
  Image: SpriteRenderer
@PlayerModal.progressBarPrefab CardTemplateProgressBarLarge
  CardTemplate-LevelOutterImage: ProgressBarController, SpriteRenderer
    {ProgressBarInner,ProgressBarInnerContainer}: SpriteRenderer
  {xp,CardTemplate-LevelProgress}: Text
  Image: SpriteRenderer
@PlayerModal.abilityPrefab PlayerAbility: PlayerAbilityController
  Ability1Icon: Image, Button
  DesciptionText: Text
  SpecialAbilitiesStat{1,2,3}
    {Stat,StatName,StatChange}: Text
    StatImg: SpriteRenderer
@PlayerModal.outfieldAttributes OutfieldAttributes
  PlayerModal-{Tackling,Passing,Strength,Shooting,Pace,Dribbling}Outter: SpriteRenderer
    PlayerModal-Desc: Text
    PlayerModal-Attr: SpriteRenderer
      PlayerModal-AttrValue: Text
    {PlayerModal-AttrManagerBoost,PlayerModal-AttrChange,PlayerModal-AttrFitness}: Text
@PlayerModal.goalkeeperAttributes GoalkeeperAttributes
  PlayerModal-{Goalkeeping,Passing,Strength,Pace}Outter: SpriteRenderer
    PlayerModal-Desc: Text
    PlayerModal-Attr: SpriteRenderer
      PlayerModal-AttrValue: Text
    {PlayerModal-AttrManagerBoost,PlayerModal-AttrChange,PlayerModal-AttrFitness}: Text
@PlayerModal.upgradePlayerFooter UpgradePlayerFooter
  ButtonPanel
    UpgradeInfo
      {Text,PlayerModal-UpgradeReward}: Text
    PlayerModal-DisabledUpgradeBtn: Button
      Text: Text
    PlayerModal-UpgradeBtn: Button
      {Text,PlayerModal-UpgradeAmount}: Text
    PlayerModal-ReleaseBtn: Button
      Text: Text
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
@GameManager.helpScreenPrefab HelpScreen: HelpController
  TopPanel/SupportNotificationImage/Text: Text
  BottomPanel/ScrollView/FAQPanel
    FAQHeading/Text: Text
    FAQRow
      {TitleText,AnswerText}: Text
";

	/// <summary>
	/// An object that the scene or prefab holds switched off: it goes inactive as it wakes and takes its mark off,
	/// so that the copies the code makes of a scene's template and shows stay shown.
	/// </summary>
	public class Inactive : MonoBehaviour
	{
		void Awake()
		{
			gameObject.SetActive(false);
			DestroyImmediate(this);
		}
	}

	/// <summary>
	/// The events an Animator's clips call, as Unity runs them: once a trigger that AnimationEvents tables
	/// ("Object Trigger: Type.Method, ...") list for this object is set, it is taken (reset) in this object's
	/// next Update and the methods are called in order on the Type component of this object or a parent, else of the scene.
	/// </summary>
	public class AnimationEvents : MonoBehaviour
	{
		void Update()
		{
			Animator animator = GetComponent<Animator>();
			foreach (string line in All("AnimationEvents").Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith(name + " "))) {
				string trigger = line.Substring(name.Length + 1, line.IndexOf(':') - name.Length - 1);
				if (!animator.GetBool(trigger)) {
					continue;
				}
				animator.ResetTrigger(trigger);
				foreach (string call in line.Substring(line.IndexOf(':') + 1).Split(',').Select(c => c.Trim())) {
					Type type = TypeNamed(call.Substring(0, call.IndexOf('.')));
					Component target = null;
					for (Transform t = transform; t != null && target == null; t = t.parent) {
						target = t.GetComponent(type);
					}
					type.GetMethod(call.Substring(call.IndexOf('.') + 1), BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null).Invoke(target ?? Object.FindObjectOfType(type), null);
				}
			}
		}
	}

	// ---- J10 ----
	// J10 (tournaments) and J13 (leaderboards): what their scenes and prefabs hold beyond Scenes.cs, as its tables.
	// The tournament tab's waiting and tree screens (Tournaments.GetScreens and what it draws on them), the poll's
	// request holder on Tournaments, and the squad screen's tournament buttons (Tournaments.cancelTournamentMode).
	const string MenuSceneJ10 = @"
GameCanvas/ScreenScroller/ChallengeScreen/Tournaments
  WaitingForPlayersPanel
    FindingPlayersText: Text, Animator
    CancelButton: Button
      Text: Text
  TournamentTreePanel
    TournamentFinishedButton: Button
      Text: Text
      PackImage
    TopPanel
      TournamentName: Text
      CountDownObject
        TournamentCountdownText: Text
        CountDown
    Trophy (1)
      TrophyAmount: Text
    TournamentTrophy
    {TournamentTopLevel1,TournamentBottomLevel1}
    {TournamentTopLevel2,TournamentBottomLevel2,TournamentWinner}: Text
    {BracketTop,BracketBottom,BracketBottom1,BracketTop (1)}
GameCanvas/ScreenScroller/SquadScreen/ScrollView/Viewport/Content/TacticsPitchTemplate
  {Join,JoinDisabled,Cancel}: Button
    Text: Text
Tournaments/PollRequestHolder
";

	// The tree's fixture panels (Resources TournamentFixture, and TournamentChampion for the final) and the flying
	// coins and trophies the tree shows.
	const string PrefabsJ10 = @"
@Resources/TournamentFixture TournamentFixture: Animator
  Penalties
    {PensText,HomePens,AwayPens}: Text
  TimeText: Text
  {HomeBadge,AwayBadge}: Image
  {HomeClubName,AwayClubName}: Text, Animator
    LoadInParticle
  {HomeScore,AwayScore,StatusText}: Text
  SpectateButton: Button
  PlayerHighlight
  {HomeGoalAnimation,AwayGoalAnimation}/GoalText: Text
@Resources/TournamentChampion TournamentChampion
  TournamentFixtureInfo: Animator
    Penalties
      {PensText,HomePens,AwayPens}: Text
    TimeText: Text
    {HomeBadge,AwayBadge}: Image
    {HomeClubName,AwayClubName}: Text, Animator
      LoadInParticle
    {HomeScore,AwayScore,StatusText}: Text
    SpectateButton: Button
    PlayerHighlight
    {HomeGoalAnimation,AwayGoalAnimation}/GoalText: Text
@Resources/CoinsFlyingBillboard CoinsFlyingBillboard: ParticleSystem
@Resources/TrophyFlyingBillboard TrophyFlyingBillboard: ParticleSystem
";

	// J13: the friends page's "no friends" hint, which the Facebook prompt's Continue draws (Clan.showSocialpage).
	const string MenuSceneJ13 = @"
GameCanvas/ScreenScroller/ClubsScreen/SocialScreenPanel/SocialPanel/UserConnectedContainer/NoFriendsText: Text
";

	// J13: the leaderboards modal (ModalController.ShowLeaderboardModal, drawn by Clan.DrawFacebookLeaderboard and
	// Clan.SearchForFriendsCallBack): its tabs, scroll views with their row hitboxes and the search row template, and
	// the friends row layout the modal contents (index 16) hold; the rows of the clan modal's pack tab, the members by
	// goals (index 2, ModalController.ShowClanLeaderboard), whose league pack panel is in the clan modal (PrefabsJ11).
	const string PrefabsJ13 = @"
@ModalController.friendsModal FriendsModal
  TopPanel/ModalTopPanel
    TitleText: Text
    {BackButton,CloseButton}: Button
  TabsPanel
    {FriendsButton,SearchTabButton,ChallengeButton}: Button, SpriteRenderer
      Text: Text
  BottomPanel
    {FriendsScrollView,ChallengeScrollView}/ModalHitBoxes/RowHitBox: Button
      RewardsPanelButton: Button
    FriendsScrollView/FriendsPanel/FriendsRow: Button, Image
      RankPanel: Image
        RankText: Text
      {NameText,ClanText,LevelText,PointsText}: Text
      FacebookImage: Image
      Online
      RewardPanel/RewardText: Text
    SearchListScrollView/FriendsPanel/FriendsRow: Button, SpriteRenderer
      RankPanel: SpriteRenderer
        RankText: Text
      {NameText,ClanText,LevelText,PointsText}: Text
      FacebookImage: Image
      RewardPanel
    LoadingPanel
  SearchPanel
    SearchButton: Button
      Text: Text
    InputField: InputField
      Placeholder: Text
  SocialPanel
    ConnectContainer
    UserConnectedContainer
      {NoFriendsText,Searching}: Text
      {LoaderImage,InviteText}
      InviteButton: Button
        Text: Text
@ModalContentsManager.modalContents[16] FriendsContents
  FriendsRow: SpriteRenderer
    RankPanel: Image
      RankText: Text
    {NameText,ClanText,LevelText,PointsText}: Text
    FacebookImage: Image
    Online
    RewardPanel/RewardText: Text
@ModalContentsManager.modalContents[2] ClanLeaguePackRows
  RowPanel: SpriteRenderer, Animator
    RankPanel: SpriteRenderer
      RankText: Text
    {NameText,ClanRoleText}: Text
    Panel/PointsText: Text
";

	// ---- J11 ----
	// J11 (clans) and J4 (online matches): the objects of the club screen, its overlay and the clan's panels
	// (searchPanel, nonMobileMessageBar are Clan's editor-set fields, found as its children), as the clan code
	// finds them by name (GameManager.DrawClanPage, Clan.2..6), and the modals the clan and the friendlies open;
	// the news tab's clan invite rows (ShowFixtureListPanel), as J12's friend request rows.
	const string MenuSceneJ11 = @"
OverlayCanvas/NavigationBarSlide/NavImageLayer/ClubImage
  JoinNotificationImage/Text: Text
  MsgNotificationImage/Text: Text
GeneralCanvas
  {PopDownInvite,PopDownInviteSmall}: Animator, Inactive
    {PlayerName,FriendlyMatchText}: Text
    PointsPanel/GamePoints: Text
    {FriendlyMatchPlayButton,FriendlyMatchPlayButtonDisabled}: Button
      {Text,BetText,AmountText}: Text
      CashImage
    FriendlyMatchCancelButton: Button
      Text: Text
GeneralCanvas/TopToastPanel: Image, Toast
  TopToastText: Text
  {TopToastImage,TopToastImageDonation}
GameCanvas/ScreenScroller/ClubsScreen
  Club-SubTabs/ClanTabs
    {ClubsTab,CreateClubTab,SearchClubTab}: SpriteRenderer, Button, Image
      Text: Text
  Club-NotInClubScreen
    Club-BestClubs
      Club-BestClubHeading/Text: Text
      Club-BestClubHeadingDescription/Text: Text
      BestClubsPanel
        BestClubsRow: Button, Inactive
          NameText: Text
          CapacityPanel
            CapacityText: Text
            Padlock
          PointsPanel/PointsText: Text
          Club-ClubBadge: Image
    Club-CreateClub
      Club-CreateHeading/Text: Text
      {Club-NameHeading,Club-BadgeHeading,Club-HomeKitHeading,Club-DescriptionHeading,Club-TypeHeading,Club-TrophiesHeading,Club-LocationHeading}: Text
      {Club-TypeButtonLeft,Club-TypeButtonRight,Club-TrophiesButtonLeft,Club-TrophiesButtonRight,Club-HomeShirtImage}: Button
      Club-BadgeImage: Image, Button
      Club-LocationBrowseButton: Button
        Text: Text
      Club-CreateClubButton: Image, Button
        Text: Text
      {Club-LocationSelected,Club-TypeSelected,Club-TrophiesSelected}/Text: Text
      {Club-NameInput,Club-DescriptionInput}: InputField
        Placeholder: Text
  Club-InClubScreen/ScrollView/Viewport/Content
    {MessageLeft,MessageRight}: Inactive
      Message: SpriteRenderer, Animator
        Message-ClubName: Button, Text
        {Message-Text,Message-Date}: Text
    {MessageJoin,MessageLeave,MessagePromote,MessageDemote,MessageKick}: Inactive
      Message: Animator
        {Text,Message-Date}: Text
    MessageFriendlyMatchRequest: Inactive
      FriendlyMatchClanMessage: Animator
        {PlayerName,FriendlyMatchText,PlayerClubIDHidden,Message-Date}: Text
        FriendlyUserMessagePanel/Text: Text
        PointsPanel/GamePoints: Text
        {FriendlyMatchButton,FriendlyMatchButtonDisabled}: Button
          {Text,BetText,AmountText}: Text
          CoinImage
    MessageRequestPlayer: Inactive
      DonateCardMessage: Animator
        DonateCardTemplate: PlayerCard
          CardTemplate-Background: CardImageController, Image
          CardTemplate-Name: Text
          CardTemplate-Image: SpriteRenderer
          Panel: Image
        {Donate-ClubName,Donate-YouHaveText,Donate-ReceivedText,Message-Date}: Text
        CustomerID/Id
        DonationTemplateProgressBarLarge
          CardTemplate-LevelOutterImage/ProgressBarInner: SpriteRenderer
          CardTemplate-LevelProgress: Text
        Donate-CardsYouHaveBar/Donate-CardYouHaveText: Text
        DonateButton: Button, SpriteRenderer
          Text: Text
        Donate-InfoButton: Button
        {CashTextToast,MPTextToast}: Text, Toast
OverlayCanvas/ClubOverlay
  ClubHeading
    Club-FriendlyMatch: Button
      Text: Text
    ClubHeading-Default
      {Club-TrophiesTitle,Club-NameText,Club-Trophies}: Text
      Club-OnlineTitle: Text
        Club-OnlineText: Text
      BadgeImage: Image
      Club-InfoButton: Button
  Club-MessageBar
    Club-NonMobileSendMessage/Club-NonMobileMessageInputField: InputField
    Club-MessageButton: Button
      Club-MessageText: Text
    Club-DonateButton: Button
      Club-DonateText: Text
    Club-DonateButton-disabled: Button
      Club-DonateText: Text
    Club-ScrollDown: Button
    {RequestClock,RequestPanel}
    {Request-Timer-Digital,Request-Timer-Digital-Second}: Text
  TabsPanel
    {ClubButton,FriendsButton}: SpriteRenderer, Button
      Text: Text
  Club-SubTabs
    ClanTabs/SearchClubTab: Button
      Text: Text
    SocialTabs
      {FriendsButton,FriendsSearchTabButton,FriendsChallengeButton}: Button
        Text: Text
  Panel
  LeaguePackPanelCollect
    {LeaguePackTitle,CardAmount,ProgAmount}: Text
    PackImage: Button
    Ends In Panel
      {EndsInText,Tl-Timer-Digital,Tl-Timer-Digital-Seconds}: Text
    Rewards
      {Rewards Text,Coin Total,Card Total}: Text
    ProgressBarOuter/Image: SpriteRenderer
  LeaguePackPanelOpen
    Image: Button
      {LeaguePackTitle,open}: Text
    Rewards
      {Rewards Text,Coin Total,Card Total}: Text
  LeaguePackPanelCountdown
    LeaguePackTitle: Text
    Starts In Panel
      {EndsInText,Tl-Timer-Digital,Tl-Timer-Digital-Seconds}: Text
Clan
  searchPanel
    InputField: InputField
      Placeholder: Text
    SearchButton: Button
      Text: Text
    AdvancedSearchBar
      ShowAdvancedSearchBtn: Button
      AdvancedSearchText: Text
    AdvancedSearchOptions: Inactive
      {Search-MinClanPoints,MembersMinValue,MembersMaxValue}/Text: Text
      {CloseButton,ClanPoints-LeftBtn,ClanPoints-RightBtn,MembersMin-LeftBtn,MembersMin-RightBtn,MembersMax-LeftBtn,MembersMax-RightBtn}: Button
      SelectLocationBtn: Button
        Text: Text
      {SearchLocationTitle,SearchMembersTitle,SearchClanPointsTitle,AdvancedSearchOptionsText}: Text
    SearchListContainer/SearchListScrollView/SearchListPanel/SearchListRow: Button
      NameText: Text
      CapacityPanel
        CapacityText: Text
        Padlock
      PointsPanel/PointsText: Text
      Club-ClubBadge: Image
";

	const string PrefabsJ11 = @"
@ModalController.friendlyModal FriendlyModal
  TopPanel/ModalTopPanel
    TitleText: Text
    {BackButton,CloseButton}: Button
  BottomPanel
    BetPanel
      {BetButtonLeft,BetButtonRight}: Button
      Text: Text
    {ArenaButtonLeft,ArenaButtonRight}: Button
    HostButton: Button
      Text: Text
    FriendlyModalArenaName/Text: Text
  FriendlyModalMessage/Text: Text
  InfoText: Text
  FriendlyModalArenaLevelText/Text: Text
  LoadingPanel
    LoadingCancelButton: Button
      Text: Text
    Text: Text
@ModalController.clanModal ClanModal
  TopPanel/ModalTopPanel
    TitleText: Text
    {BackButton,CloseButton}: Button
  TabsPanel
    {InfoButton,PackButton}: Button, SpriteRenderer
      Text: Text
  LoadingPanel
    Text: Text
  BottomPanel
    ClanInfoPanel
      {Clan-NameText,Clan-DescriptionText,Members}: Text
      {Clan-ScoreTitle,Clan-DonatesTitle,Clan-TypeTitle,Clan-RequiredTrophiesTitle,Clan-LocationTitle,Clan-TagTitle}: Text
      Clan-ScoreTitle/Clan-ScoreText: Text
      Clan-DonatesTitle/Clan-DonatesText: Text
      Clan-TypeTitle/Clan-TypeText: Text
      Clan-RequiredTrophiesTitle/Clan-RequiredTrophiesText: Text
      Clan-LocationTitle/Clan-LocationText: Text
      Clan-TagTitle/Clan-TagText: Text
      MembersPanel/MembersText: Text
      ClubLogo: Image
      ClubShirt: SpriteRenderer
    Clan-JoinLeaveClanBar
      {Clan-LeaveClanButton,Clan-SettingsBtn,Clan-JoinButton}: Button
        Text: Text
    PlayersScrollView/ModalHitboxes/RowHitBox: Button, RemoteButtonAnimator
    LeaguePackPanel
      PlayersLeaguePackScrollView/ModalHitboxes/RowHitBox: Button, RemoteButtonAnimator
      LeaguePackPanelCollect
        {LeaguePackTitle,LeaguePackTotalGoals,CardAmount,ProgAmount}: Text
        PackImage
        Ends In Panel/EndsInText: Text
        Rewards/{Rewards Text,Coin Total,Card Total}: Text
        ProgressBarOuter/Image: SpriteRenderer
      LeaguePackPanelOpen
        Image: Button
          {LeaguePackTitle,open}: Text
        Rewards/{Rewards Text,Coin Total,Card Total}: Text
      LeaguePackPanelCountdown
        LeaguePackTitle: Text
        Starts In Panel/EndsInText: Text
@ModalContentsManager.modalContents[1] ClanMembersRows
  RowPanel: SpriteRenderer, Animator
    RankPanel: SpriteRenderer
      RankText: Text
    {NameText,LevelText,PointsText,ClanRoleText,WeeklyDonated}: Text
  InviteRowPanel: SpriteRenderer, Animator
    Text: Text
@ModalController.requestPlayersModal RequestPlayersModal
  TopPanel/ModalTopPanel
    TitleText: Text
    {BackButton,CloseButton}: Button
  BottomPanel/ScrollView/PlayersPanel/PlayerButton: Button
    Text: Text
@ModalController.clanInviteRow ClanInviteRow: SpriteRenderer
  Heading
    TitleText: Text
    {AcceptButton,RejectButton}/Text: Text
  BodyTextContainer/BodyText: Text
@ModalController.clanInviteRowHitbox ClanInviteRowHitbox
  Heading/{AcceptButton,RejectButton}: Button
  BodyTextContainer/BodyText
";

	// ---- J12 ----
	// J12 (friends, share code, linking a device) and J17 (deep links, notifications, rating): the objects of the
	// menu scene and the prefabs their code finds by name, as the tables above.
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

	// ---- J14 ----
	// J14 (achievements, Way of the Arena, daily login) and J15 (data packs): the objects their code finds in the menu
	// scene and in the modals' prefabs, as MenuScene and Prefabs above.
	// The Way of the Arena button opens that scene over the menu (gotoWayOfArena, which PackOpening also finds as
	// the scene's one). The modals' rows are drawn in ModalCanvas/ModalContents (MenuSceneJ07). The top toast (an
	// achievement made) is held switched off until Toast.ShowTop shows it.
	const string MenuSceneJ14 = @"
GameCanvas/ScreenScroller/MainScreen/Panel/WayOfArenaButton: gotoWayOfArena, Button -> gotoWayOfArena.goToWayofArena()
GeneralCanvas/TopToastPanel: Inactive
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

	// ---- J15 ----
	// The data pack editor (DataPackEditorController.Start, opened by the list's Create or Edit through
	// showDataPackEdit): the name and search fields, the Save button (checkPack), the confirm panel (its Confirm
	// saves, editDataPack), the picture panel a row's picture opens, and a row for each player of the club's pack
	// from row. Every button is wired by the code.
	const string PrefabsJ15 = @"
@ModalController.dataPackEditor DatapackEditModal: DataPackEditorController
  TopPanel/ModalTopPanel/TitleText: Text
  DPEContPanel
    DPENameField: InputField
    SearchPanel/DPEPlayerSearchField: InputField
      Placeholder: Text
  DPESaveBtn: Button
    Text: Text
  DPENameTakenText
  DPEPanel
  DataPackEditConfPanel
    DPDesc: Text
    {DPEConfBtn,DPECancelBtn}: Button
      Text: Text
  DataPackEditImgPanel: DataPackEditImgPanelController
    {DPEIImage,DPEIImageAction}: SpriteRenderer
    DPEIImgURLAction: InputField
      Text: Text
    {DPEICheckBtnAction,DPEIConfBtn}: Button, SpriteRenderer
      Text: Text
    DPEICancelBtn: Button
      Text: Text
@DataPackEditorController.row DPERowPanel: DPERowPanelController
  NameText: Text
  {FirstnameInput,SurnameInput}: InputField
    Placeholder: Text
  DPEPicture: Button, SpriteRenderer
";
}
