// The scenes of the start, built in code: there are no scene files here. Each builder makes the objects
// that the start code looks up by name (GameObject.Find, transform.Find), empty but for the game's own
// components that the code gets from them; the public Unity-object fields of those components, which a
// scene would set in the editor, get blank objects of their type (Fill). The tests use these too.
using System;
using System.Collections.Generic;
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
		// Not part of the start: they load, empty.
		SceneManager.Register(MenuSceneChanger.PackSceneName, null);
		SceneManager.Register(MenuSceneChanger.UpgradeSceneName, null);
		SceneManager.Register(MenuSceneChanger.WayOfArenaSceneName, null);
	}

	/// <summary>The first scene: the publisher logos and the SplashController, which loads "GeneratedMenu".</summary>
	public static void BuildSplash()
	{
		Build("Canvas/GameLevelOne",
			"Canvas/SoccerManager",
			"Canvas/ClashFootball",
			"Canvas/ParticleFlash",
			"SplashController", typeof(SplashController));
	}

	/// <summary>
	/// The menu scene: GameManager signs in and syncs, then draws the menu over the loading screen. Its objects
	/// are those of MenuScene, the prefabs' contents those of Prefabs.
	/// </summary>
	public static void BuildMenu()
	{
		Build(Table(MenuScene));
		GameObject.Find("SceneManager/CameraAnchor/MenuCamera").tag = "MainCamera";
	}

	// The objects the menu code finds by name or path (GameObject.Find, transform.Find) and the components it gets
	// from each, read from the code of the start (drawInitialScreens and what it calls, hideSplashScreen, ...).
	// A line is an object's name or a path ("A/B" makes B a child of A), then ": " and the component types;
	// an indented line is a child of the line above it with less indentation.
	const string MenuScene = @"
InitScreen
  LoadingBar
    LoadingBarInner
    LoadingBarText: Text
SceneManager: MenuPrefabController
  CameraAnchor/MenuCamera: Camera
PersistantCanvas/PrefabController: MatchPrefabController
GeneralCanvas/InfoBox: InfoBox
MenuGlobals: PlayerAbilityImageController, ClanImageController, KitImageController, CountryFlagImageController, PlayerDropDownController, PowerCardDropDownController, PowerCardImageController, ShareController
OverlayCanvas
  ToolTip: ToolTipController
    TextToolTip
      TTPanel: Text
  NavigationBarSlide
    NavImageLayer
      SquadImage
        NewPlayerNotificationImage: Text
      ClubImage
        MsgNotificationImageGreen: SpriteRenderer
        MsgNotificationImage: SpriteRenderer
      ShopImage
        ShopNotificationBlob: Text
  ClubOverlay
    ClubHeading
      ClubHeading-HostingFriendly
        Club-HostingFriendly-Message1: Text
        Club-HostingFriendly-Message2: Text
      ClubHeading-Default
    Club-MessageBar
    TabsPanel
    LeaguePackPanelCollect
    LeaguePackPanelOpen
    LeaguePackPanelCountdown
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
          FreePack-Title: Text
          FreePack-Open: Text
          FreePack-NextIn: Text
          FreePack-Timer-Digital: Text
          FreePack-Timer-Digital-seconds: Text
        GoalPack: PackOnClick, SpriteRenderer, Button
          GoalPack-Title: Text
          GoalPack-Open: Text
          GoalPack-NextInText: Text
          GoalPack-ToOpenText: Text
          GoalPackImage: SpriteRenderer
          GoalPack-ProgressBar
            GoalPack-ProgressInner: Image
          GoalPack-NextIn: Text
          GoalPack-Ball
          GoalPack-ProgressGrid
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
      CareerButton: Text
      ComingsoonButton: Text
      TournamentsButton: Text, Button
      FriendliesButton: Text
      ArenaName: Text
      ArenaLevel: Text
      ArenaInfo
        ArenaLevel: Text
        ArenaImageTemplate: Button
      BackgroundArenaImage: ArenaImageController, SpriteRenderer
    CardSlots
      PackSlot1: Text
        Text
      PackSlot2: Text
        Text
      PackSlot3: Text
        Text
      PackSlot4: Text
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
        CreditsText: Text
        TitleText: Text
        PriceText: Text
      credits_wallet: Button
        CreditsText: Text
        TitleText: Text
        PriceText: Text
      credits_stack: Button
        CreditsText: Text
        TitleText: Text
        PriceText: Text
      credits_briefcase: Button
        CreditsText: Text
        TitleText: Text
        PriceText: Text
      credits_vault: Button
        CreditsText: Text
        TitleText: Text
        PriceText: Text
      credits_mountain: Button
        CreditsText: Text
        TitleText: Text
        PriceText: Text
    CashBuySection
      WatchButtonShopBottom/Connect Text: Text
      Shop-CashSlot1
        CashSlotName: Text
      Shop-CashSlot2
        CashSlotName: Text
      Shop-CashSlot3
        CashSlotName: Text
    CardPacksSection
      Shop-PackSlot1
        PackSlot1-Name: Text
        PackSlot1-Amount: Text
        PackSlot1-ArenaName: Text
      Shop-PackSlot2
        PackSlot2-Name: Text
        PackSlot2-Amount: Text
        PackSlot2-ArenaName: Text
      Shop-PackSlot3
        PackSlot3-Name: Text
        PackSlot3-Amount: Text
        PackSlot3-ArenaName: Text
    KitBuySection
      KitsPagination
      KitsRow1
      KitsRow2
    ShopSpecialOffer
  SquadScreen/ScrollView/Viewport/Content
    SquadList
    SwapList
      SwapBoxText: Text
    TacticsPitchTemplate
      SubBenchImage
      TacticsHeading/Panel
        NewFeature-NewText: Text
        NewFeatureTextHeading: Text
      playerbox0
      playerbox1
      playerbox2
      playerbox3
      playerbox4
      playerbox5
      playerbox6
      FormationPitch
        Formation
          box0
          TacticsCircles
            TacticsCirclePanel0
            TacticsCirclePanel1
            TacticsCirclePanel2
            TacticsCirclePanel3
            TacticsCirclePanel4
          box1
          box2
          box3
          box4
      TacticsCards
        TacticsCardPanel0
        TacticsCardPanel1
        TacticsCardPanel2
        TacticsCardPanel3
        TacticsCardPanel4
    SquadHeading
      SquadCollectionText: Text
      SquadFilterNoPlayerText: Text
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
        ClubsTab
          Locked
        CreateClubTab
          Locked
        SearchClubTab
          Locked
      SocialTabs
        FriendsButton: Button
          Text: Text
        FriendsSearchTabButton: Button
          Text: Text
        FriendsChallengeButton: Button
          Text: Text
    Club-CantJoinScreen
      ClubsLockedScreen
        ClubUnlocksText: Text
        ClubUnlocksText1: Text
        Club-LowLevel-description: Text
    SocialScreenPanel
      SocialPanel
        UserConnectedContainer
          InviteButton: Text, Button
          InviteText
          FriendsHeading
          Searching
          LoaderImage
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
        FriendsScrollView
        SearchListScrollView
        ChallengeScrollView
        LoadingPanel/Text: Text
  ChallengeScreen
    BottomPanel
      ScrollView
        NoChallengePanel
    Tournaments
      ScrollView
        TournamentsPanel
          WorldCupWins
      TournamentTreePanel
      WaitingForPlayersPanel
Clan: Clan
Multiplayer: PhotonMultiplayer
SocketClient: SocketClient
Tournaments: Tournaments
GameManager: GameManager, PackOpening, UpgradePlayer, IAPManager, Tactics, MenuSceneChanger
  kitPageIconOff: SpriteRenderer
AudioPlayer: AudioSource, AudioSource, MatchAudioController
ShopCashHeading: Text
ShopHeadingPlayerCardPacks: Text
ShopHeadingCardPacks: Text
NewCardTimeTitle: Text
Shop-PackOpeningInfo: Text
ShopHeading-Credits: Text
ShopHeading-Kits: Text
CardCollectionHeadingText: Text
TacticsHeadingText: Text
SubsHeading: Text
ChooseKitButton/KitImage: SpriteRenderer
Subs-InfoButton: Button
TrainingMatchButton
  Text: Text
  Trainingheading: Text
BoostButton: Button
  Text: Text
  BoostNotification: Text
DeckSelection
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
FreePackImage1: SpriteRenderer
FreePackImage2: SpriteRenderer
DivisionModal/Currentleaguepanel
  TimeRemaining: Text
  Image
ShopHeading1Text
";
	// Not on MenuGlobals: PlayerCardImageController, whose Start whitens a 26624 x 26624 atlas pixel by pixel, minutes of work.

	// What the code finds inside the copies it makes of a prefab: "@Type.field Name" names the prefab field and the
	// prefab's name (its copies are "Name(Clone)"), "@Resources/path Name" a prefab the code loads with
	// Resources.Load; the lines below it are its contents, as in MenuScene.
	const string Prefabs = @"
@MatchInitializer.matchControllerObj PitchHolder: SeController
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
    EntryText: Text
    CreditsText: Text
    LockedButton
    GreenButton: Text, Button
  Rules: Text
  TournamentRules
    Line1
      Cards
        Legend
        Elite
        Superb
        Good
      Nationality
        Text
      Position
        Defence
        Midfield
        Attack
      Arena
        Text: Text
    Line2
      Cards
        MaxUseText: Text
        Legend
        LegendText
        Elite
        EliteText
        Superb
        SuperbText
        Good
        GoodText
    Line3
      Cards
        Level
        ManagerPoints
    Line4/Rules
      Time/Text: Text
      ExtraTime/Text: Text
      Goals/Text: Text
@MenuPrefabController.topBar TopBar2
  TopBarLayer1
    TopBarCoinImage: Button
    TopBarCashImage: Button
  TopBarLevelPanel: ManagerPointsController
    TopBarLevelInner
      LevelBarSprite: Image
  TopBarLevelText: Text
  TopBarPointsText: Text
  TopBarLayer2
    TopBarCashText: Text
    TopBarCoinsText: Text
@GameManager.TacticPlayerCard TacticPlayerCard: Animator, PlayerCard, Button
  PlayerWarning
  CardTemplate-Fitness
    FitnessLevel1: SpriteRenderer
    FitnessLevel2: SpriteRenderer
    FitnessLevel3: SpriteRenderer
    FitnessLevel4: SpriteRenderer
    FitnessLevel5: SpriteRenderer
  ImageHolder
    CardTemplate-Image: SpriteRenderer
  CardTemplate-Background: CardImageController, Image
    Shadow: SpriteRenderer
  Panel: Image
  CardTemplate-Name: Text
  CardTemplate-Position: Text
  CardTemplate-Level: Text
  Ability1: Image
  Ability2
  CardTemplate-Image: SpriteRenderer
  CardTemplate-ProgressBar
  CardTemplateAttributesOutfieldSquadReverse
    PlayerModal-TacklingOutter
      PlayerModal-Desc: Text
      PlayerModal-Attr: SpriteRenderer
        PlayerModal-AttrValue: Text
    PlayerModal-PassingOutter
      PlayerModal-Desc: Text
      PlayerModal-Attr: SpriteRenderer
        PlayerModal-AttrValue: Text
    PlayerModal-StrengthOutter
      PlayerModal-Desc: Text
      PlayerModal-Attr: SpriteRenderer
        PlayerModal-AttrValue: Text
    PlayerModal-ShootingOutter
      PlayerModal-Desc: Text
      PlayerModal-Attr: SpriteRenderer
        PlayerModal-AttrValue: Text
    PlayerModal-PaceOutter
      PlayerModal-Desc: Text
      PlayerModal-Attr: SpriteRenderer
        PlayerModal-AttrValue: Text
    PlayerModal-DribblingOutter
      PlayerModal-Desc: Text
      PlayerModal-Attr: SpriteRenderer
        PlayerModal-AttrValue: Text
  CardTemplateAttributesGKSquadReverse
    PlayerModal-GoalkeepingOutter
      PlayerModal-Desc: Text
      PlayerModal-Attr: SpriteRenderer
        PlayerModal-AttrValue: Text
    PlayerModal-PassingOutter
      PlayerModal-Desc: Text
      PlayerModal-Attr: SpriteRenderer
        PlayerModal-AttrValue: Text
    PlayerModal-StrengthOutter
      PlayerModal-Desc: Text
      PlayerModal-Attr: SpriteRenderer
        PlayerModal-AttrValue: Text
    PlayerModal-PaceOutter
      PlayerModal-Desc: Text
      PlayerModal-Attr: SpriteRenderer
        PlayerModal-AttrValue: Text
@Tactics.tacticsCirclePrefab tacticsCirclePrefab
  Text: Text
  Image: SpriteRenderer
@GameManager.kitPageIcon kitPageIcon: Button, Text, SpriteRenderer
@GameManager.kitBuySlot kitBuySlot: Button
  KitImage: SpriteRenderer
  Text: Text
  Unlocked
@PlayerCard.progressBarPrefab progressBarPrefab
  CardTemplate-LevelOutterImage: ProgressBarController, SpriteRenderer
    ProgressBarInner: SpriteRenderer
    ProgressBarInnerContainer: SpriteRenderer
  xp: Text
  CardTemplate-LevelProgress: Text
";

	static Dictionary<string, object[]> prefabs;

	/// <summary>The paths and component types of a table (see MenuScene) in the form Build takes.</summary>
	static object[] Table(string table)
	{
		var items = new List<object>();
		var stack = new List<KeyValuePair<int, string>>();
		foreach (string raw in table.Split('\n')) {
			string line = raw.TrimEnd();
			if (line.Trim().Length == 0) {
				continue;
			}
			int depth = line.Length - line.TrimStart().Length;
			while (stack.Count > 0 && stack[stack.Count - 1].Key >= depth) {
				stack.RemoveAt(stack.Count - 1);
			}
			string[] parts = line.Trim().Split(new[] { ": " }, 2, StringSplitOptions.None);
			string path = stack.Count > 0 ? stack[stack.Count - 1].Value + "/" + parts[0] : parts[0];
			stack.Add(new KeyValuePair<int, string>(depth, path));
			items.Add(path);
			if (parts.Length > 1) {
				foreach (string name in parts[1].Split(',')) {
					items.Add(TypeNamed(name.Trim()));
				}
			}
		}
		return items.ToArray();
	}

	static Type TypeNamed(string name)
	{
		Type found = typeof(GameManager).Assembly.GetType(name);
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
		Build(Table(MatchScene));
	}

	// The objects MatchInitializer and SeController find by name, as MenuScene.
	const string MatchScene = @"
MatchInitializer: MatchInitializer
MatchCanvas
  Audio Source: AudioSource, MatchMusicLoopController
  PenaltiesHeader
    HomePanel
      ManagerName: Text
      ManagerLevel/Text: Text
    AwayPanel
      ManagerName: Text
      ManagerLevel/Text: Text
  3DShootUI
  3DKeeperUI
  PensCoinFlip: CoinFlipController
    CoinFlip: MeshRenderer
    DrawText: Text
    WinnerName: Text
  ReplayUI
  HomeMatchSlots: Animator
TauntBackground
  Taunt9: Text
  Taunt10: Text
  Taunt11: Text
  Taunt12: Text
  Taunt13: Text
  Taunt14: Text
HomeTauntBubble
AwayTauntBubble
HomeTaunt
AwayTaunt
HomeTextTaunt
AwayTextTaunt
TauntButton
OppPanel
  OppManagerName: Text
  ManagerLevel: Text
  TrophiesText: Text
PlayerPanel
  PlayerManagerName: Text
  ManagerLevel: Text
  TrophiesText: Text
MatchArenaIntro
  ArenaName: Text
  ArenaLevel: Text
MatchPlayers
  HomeText: Text
  AwayText: Text
  HomePlayer
    HomePlayerName: Text
    HomeClanName: Text
    HomeClanBadge: Image
  AwayPlayer
    AwayPlayerName: Text
    AwayClanName: Text
    AwayClanBadge: Image
SpectatorCount
UICamera: Camera, Animator
PersistantCanvas: Canvas
SkipTutorialButton
SpectatorLeaveButton
PitchInput: PitchInputHandler
  playerPreview
ReplaySpeedButton
ReplayPauseButton
MatchActions: PitchActionsHandler
AbilityButtons: AbilityButtonController
MenuGlobals: PlayerAbilityImageController, ClanImageController
SceneManager/CameraAnchor/MenuCamera: Camera
ShootingCamera/Gimble/Camera: Camera
GoalkeeperCamera/Gimble/Camera: Camera
ReplayCamera/Gimble/Camera: Camera
AudioPlayer: AudioSource
FrameImageLeft: Animator
FrameImageRight: Animator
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
		GameObject current = null;
		foreach (object item in items) {
			if (item is string path) {
				current = Make(root, path, made);
				first = first ?? current;
			} else {
				parts.Add(new KeyValuePair<GameObject, Type>(current, (Type)item));
			}
		}
		// Inactive while its components are added and filled, so that Awake comes after the fields are set.
		var holders = new List<GameObject>();
		foreach (var part in parts) {
			if (!holders.Contains(part.Key)) {
				holders.Add(part.Key);
				part.Key.SetActive(false);
			}
		}
		foreach (var part in parts) {
			Component c = part.Key.AddComponent(part.Value);
			Fill(c);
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
			if (type.IsArray && IsEngineObject(type.GetElementType())) {
				if (field.GetValue(component) == null) {
					int count = IsArt(type.GetElementType()) ? ArtBlanks : ArrayBlanks;
					Array blanks = Array.CreateInstance(type.GetElementType(), count);
					for (int i = 0; i < count; i++) {
						blanks.SetValue(Blank(type.GetElementType(), field.Name + i, component), i);
					}
					field.SetValue(component, blanks);
				}
			} else if (IsEngineObject(type)) {
				if ((Object)field.GetValue(component) == null && PrefabOf(component.GetType().Name + "." + field.Name) is GameObject prefab) {
					field.SetValue(component, type == typeof(GameObject) ? prefab : prefab.GetComponent(type));
				} else if ((Object)field.GetValue(component) == null) {
					field.SetValue(component, Blank(type, field.Name, component));
				}
			}
		}
	}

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
	/// kept on an inactive shelf, out of the scene, as assets are; their copies are made active.
	/// </summary>
	static GameObject PrefabOf(string field, string emptyName = null)
	{
		if (prefabs == null) {
			prefabs = new Dictionary<string, object[]>();
			foreach (string block in Prefabs.Split('@')) {
				if (block.Trim().Length > 0) {
					int space = block.IndexOf(' ');
					prefabs[block.Substring(0, space)] = Table(block.Substring(space + 1));
				}
			}
		}
		object[] items = emptyName == null ? null : new object[] { emptyName };
		if (items == null && !prefabs.TryGetValue(field, out items)) {
			return null;
		}
		if (shelf == null) {
			shelf = new GameObject("Prefabs");
			shelf.SetActive(false);
		}
		return BuildUnder(shelf.transform, items);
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
}
