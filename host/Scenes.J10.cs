// J10 (tournaments) and J13 (leaderboards): what their scenes and prefabs hold beyond Scenes.cs, as its tables.
public static partial class Scenes
{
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
	// the friends row layout the modal contents (index 16) hold.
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
";
}
