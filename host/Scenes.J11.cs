// J11 (clans) and J4 (online matches): the objects of the club screen, its overlay and the clan's panels
// (searchPanel, nonMobileMessageBar are Clan's editor-set fields, found as its children), as the clan code
// finds them by name (GameManager.DrawClanPage, Clan.2..6), and the modals the clan and the friendlies open.
public static partial class Scenes
{
	const string MenuSceneJ11 = @"
OverlayCanvas/NavigationBarSlide/NavImageLayer/ClubImage/JoinNotificationImage/Text: Text
GameCanvas/ScreenScroller/ClubsScreen
  Club-SubTabs/ClanTabs
    {ClubsTab,CreateClubTab,SearchClubTab}: SpriteRenderer, Button, Image
      Text: Text
  Club-NotInClubScreen
    Club-BestClubs
      Club-BestClubHeading/Text: Text
      Club-BestClubHeadingDescription/Text: Text
      BestClubsPanel
        BestClubsRow: Button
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
Clan
  searchPanel
    InputField: InputField
      Placeholder: Text
    SearchButton: Button
      Text: Text
    AdvancedSearchBar
      ShowAdvancedSearchBtn: Button
      AdvancedSearchText: Text
    AdvancedSearchOptions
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
}
