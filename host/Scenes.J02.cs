// J2's part of the scenes (see Scenes.cs for the tables' form): what the menu draws once the tutorial is complete
// (drawInitialScreens: the shop's no-offers section, hidden there), and the screen a tutorial game ends on. The
// Play button (CareerButton, MPButton) is in Scenes.cs.
public static partial class Scenes
{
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
}
