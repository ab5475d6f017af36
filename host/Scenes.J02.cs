// J2's part of the scenes (see Scenes.cs for the tables' form): what the menu draws once the tutorial is complete
// (drawSquadScreen: the kit and deck buttons; drawTransferList: the shop's transfer cards; drawInitialScreens: the
// shop's no-offers section), and the screen a tutorial game ends on. The Play button (CareerButton, MPButton) is
// in Scenes.cs.
public static partial class Scenes
{
	const string MenuSceneJ02 = @"
GameCanvas/ScreenScroller/SquadScreen/ScrollView/Viewport/Content/TacticsPitchTemplate/ChooseKitButton: Button
GameCanvas/ScreenScroller/ShopScreenScroll/ScrollView/Viewport/Content
  PlayerCardsSection
    Shop-PlayerCard{1,2,3}: Animator
    Shop-PlayerCard{1,2,3}-text: Text
  NoShopSection
DeckSelection
  DeckButton{1,2,3}: Button
  DeckButton{1,2,3}Dud: Button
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
}
