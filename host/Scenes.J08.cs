// The parts of the scenes and prefabs that the jobs J8 (players: player modal, upgrade, transfer list) and
// J16 (settings: club name, language, sound, redeem code, FAQ) reach by taps, as MenuScene and Prefabs; and
// what Unity does beside the taps there: objects a scene holds switched off (Inactive) and the events that
// an Animator's clips call when a trigger starts them (AnimationEvents).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class Scenes
{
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
@ModalController.playerModal PlayerCardModal: PlayerModal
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
  CardTemplate-Footer
@ModalController.shopPlayerModal PlayerCardShopModal: PlayerModal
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
  CardTemplate-Footer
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
}
