// The parts of the menu and its prefabs that the shop (J7) and the manager level (J9) reach: the kit modals and
// their rows, and the manager level screen that the top bar's level opens.
public static partial class Scenes
{
	// The modals' scroll rows are drawn in ModalCanvas/ModalContents (ModalContentsManager, found by ModalController).
	const string MenuSceneJ07 = @"
ModalCanvas/ModalContents: ModalContentsManager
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
}
