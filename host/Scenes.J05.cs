// J5 (squad and tactics) and J6 (packs): the objects, prefabs and editor wiring their taps reach, and Unity's
// animation events, which the host fires for the clips an Animator's trigger starts (Clips).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class Scenes
{
	// The squad screen's deck buttons (drawSquadScreen, Tactics.setDeckButtonActive, tacticsSwapPlayer), the
	// buttons drawSquadScreen wires once the tutorial is done, and the shop's parts that the menu draws once the
	// tutorial is done (drawInitialScreens; drawTransferList, which a finished pack redraws).
	const string MenuSceneJ05 = @"
GameCanvas/ScreenScroller/SquadScreen/ScrollView/Viewport/Content/TacticsPitchTemplate/DeckSelection
  DeckButton{1,2,3}: Button
  DeckButton{1,2,3}Dud: Button
TrainingMatchButton: Button
GameCanvas/ScreenScroller/ShopScreenScroll/ScrollView/Viewport/Content/NoShopSection
GameCanvas/ScreenScroller/ShopScreenScroll/ScrollView/Viewport/Content/PlayerCardsSection
  Shop-PlayerCard1: Animator
    Shop-PlayerCard1-text: Text
  Shop-PlayerCard2: Animator
    Shop-PlayerCard2-text: Text
  Shop-PlayerCard3: Animator
    Shop-PlayerCard3-text: Text
ChooseKitButton: Button
GameCanvas/ScreenScroller/SquadScreen/ScrollView/Viewport/Content/SwapList: Button
  SwapBox: SwappableCard
MovingCard
";

	// The options under a tapped squad or lineup card (PlayerDropDownController): info or upgrade, and Use, which
	// starts a swap; one look for each kind, so a tapped card's options are at Tactic-Opt-Box/SquadDropDown(Clone).
	// The pack slots' packs (drawPackSlots): not started, counting down, ready; and the pack modal a slot opens.
	const string PrefabsJ05 = @"
@PlayerDropDownController.dropDownSquadInfoPrefab,PlayerDropDownController.dropDownSquadUpgradePrefab SquadDropDown
  CardTemplateInfoButton: Button
    Text: Text
    Text (1): Text
  CardTemplateUseButton: Button
    Text: Text
@PlayerDropDownController.dropDownTacticsInfoPrefab,PlayerDropDownController.dropDownTacticsUpgradePrefab TacticsDropDown
  CardTemplateInfoButton: Button
    Text: Text
    Text (1): Text
@PlayerDropDownController.dropDownPlayerRequestInfoPrefab RequestDropDown
  CardTemplateInfoButton: Button
    Text: Text
  CardTemplateRequestButton: Button
    Text: Text
@PlayerDropDownController.overlay DropDownOverlay: Button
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

	const string PackSceneJ05 = @"
";

	// The values a scene gives the fields of its components ("PATH: Type.field VALUE"), as the editor keeps them.
	const string FieldsMenuSceneJ05 = @"
Shop-PackSlot1: ShopBuyPack.packLevel 5
Shop-PackSlot2: ShopBuyPack.packLevel 6
Shop-PackSlot3: ShopBuyPack.packLevel 7
";

	/// <summary>Sets the fields of a fields table (FieldsX) on the objects of the scene just built.</summary>
	static void SetFields(string table)
	{
		foreach (string raw in table.Split('\n')) {
			string line = raw.Trim();
			if (line.Length == 0) {
				continue;
			}
			string[] parts = line.Split(new[] { ": ", " " }, 3, StringSplitOptions.None);
			int dot = parts[1].IndexOf('.');
			Component component = GameObject.Find(parts[0]).GetComponent(TypeNamed(parts[1].Substring(0, dot)));
			FieldInfo field = component.GetType().GetField(parts[1].Substring(dot + 1));
			field.SetValue(component, Convert.ChangeType(parts[2], field.FieldType, CultureInfo.InvariantCulture));
		}
	}

	// The clips of the pack scene's animator and the events in them: "PATH: TRIGGER SECONDS -> Type.Method()" is a
	// clip that the trigger of the Animator at PATH starts and that calls the method (as Scenes.EditorCall finds it)
	// SECONDS after it starts. AnimatedPieces' triggers are set by PackOpening; its clips call PackSceneManager.
	const string ClipsPackScene = @"
AnimatedPieces: Reposition 0.2 -> PackSceneManager.DoneOpeningPack()
AnimatedPieces: PullCard 0.2 -> PackSceneManager.DoneShowingCard()
AnimatedPieces: Summary 0.1 -> PackSceneManager.DrawPackSummaryScreen()
AnimatedPieces: Summary 0.2 -> PackSceneManager.DoneShowingSummary()
";

	/// <summary>Gives the objects of a clip table (ClipsX) their clips' events (Clips component).</summary>
	static void AddClips(string table)
	{
		foreach (string raw in table.Split('\n')) {
			string line = raw.Trim();
			if (line.Length == 0) {
				continue;
			}
			string[] parts = line.Split(new[] { ": ", " -> " }, StringSplitOptions.None);
			string[] clip = parts[1].Split(' ');
			GameObject go = GameObject.Find(parts[0]);
			Clips clips = go.GetComponent<Clips>() ?? go.AddComponent<Clips>();
			clips.events.Add(new Clips.Event { trigger = clip[0], seconds = float.Parse(clip[1], CultureInfo.InvariantCulture), call = parts[2] });
		}
	}

	/// <summary>
	/// Unity's part in an Animator's clips: a trigger the code sets starts the clip (and is used up by its
	/// transition), and the clip's events call their methods when the clip reaches their time.
	/// </summary>
	public class Clips : MonoBehaviour
	{
		public class Event
		{
			public string trigger, call;
			public float seconds;
		}

		public List<Event> events = new List<Event>();
		readonly List<KeyValuePair<float, string>> due = new List<KeyValuePair<float, string>>();

		void Update()
		{
			Animator animator = GetComponent<Animator>();
			foreach (string trigger in events.Select(e => e.trigger).Distinct().ToList()) {
				if (animator.GetBool(trigger)) {
					animator.ResetTrigger(trigger);
					foreach (Event e in events.Where(e => e.trigger == trigger)) {
						due.Add(new KeyValuePair<float, string>(Time.time + e.seconds, e.call));
					}
				}
			}
			foreach (var call in due.Where(d => d.Key <= Time.time).OrderBy(d => d.Key).ToList()) {
				due.Remove(call);
				Call(call.Value);
			}
		}

		void Call(string call)
		{
			int dot = call.IndexOf('.'), open = call.IndexOf('(');
			Type type = TypeNamed(call.Substring(0, dot));
			MethodInfo method = type.GetMethod(call.Substring(dot + 1, open - dot - 1), Type.EmptyTypes);
			Object target = null;
			for (Transform t = transform; t != null && target == null; t = t.parent) {
				target = t.GetComponent(type);
			}
			method.Invoke(target ?? Object.FindObjectOfType(type), null);
		}
	}
}
