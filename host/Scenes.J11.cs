// J11 (clans) and J4 (online matches): the objects of the club screen, its overlay and the clan's panels
// (searchPanel, nonMobileMessageBar are Clan's editor-set fields, found as its children), as the clan code
// finds them by name (GameManager.DrawClanPage, Clan.2..6), and the modals the clan and the friendlies open.
using UnityEngine;

public static partial class Scenes
{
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
";
}
