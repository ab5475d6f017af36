// The parts of the scenes and prefabs that the jobs J5 (squad and tactics: a swap through a card's options, the
// formation and the deck) and J6 (packs: the free pack, the pack slots, the shop's packs) reach by taps, as
// MenuScene and Prefabs. The pack scene's clip events are J8's AnimationEvents table.
public static partial class Scenes
{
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
}
