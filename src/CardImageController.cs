/*
 * Swaps the card art on this object by picking a sprite, either by Resources name or from arrays
 * set in the inspector, and writing it to the UI Image if one exists and otherwise to the
 * SpriteRenderer. The name-based loaders build the asset name from string pieces chosen by a
 * switch on an integer code. Two of them also copy the sprite onto a child named Shadow and return
 * it. isTactics must be set before LoadCardTypeImage runs, because it picks which naming family
 * that method uses.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CardImageController : MonoBehaviour {
	public Sprite[] cardImagesFront;
	public Sprite[] filterButtonImages;
	/// <summary>
	/// Read only by LoadCardTypeImage, where true selects the tactic-*-bgs names instead of the
	/// card-back-*-bg names.
	/// </summary>
	public bool isTactics = false;

	/// <summary>
	/// Code 0 loads "card-back-tactical-bg", 1 loads "card-back-equipment-bg", and any other value
	/// loads "tactic-good-bgs". Resources.Load returns null when no sprite has that name, and that
	/// null is assigned and returned unchanged.
	/// </summary>
	public Sprite LoadManagerCardTypeFrontImage(int playerType){
		Sprite cardSprite;
		string backgroundAlt = "-bgs";
		string tactics = "tactic-";
		string cardBack = "card-back-";
		string backgroundThumb = "-bg";

		switch (playerType){
		case 0:
			cardSprite = Resources.Load<Sprite> (cardBack+"tactical"+backgroundThumb);
			break;
		case 1:
			cardSprite = Resources.Load<Sprite> (cardBack+ "equipment"+backgroundThumb);
			break;
		default:
			cardSprite = Resources.Load<Sprite>("tactic-good"+backgroundAlt);
			break;
		}

		// Image takes precedence; without one, the object needs a SpriteRenderer, or the
		// assignment throws.
		if (GetComponent<Image> () != null) {
			GetComponent<Image> ().sprite = cardSprite;
		} else {
			GetComponent<SpriteRenderer> ().sprite = cardSprite;
		}

		// The Shadow child gets the same sprite when present and must carry a SpriteRenderer.
		if (transform.Find ("Shadow") != null) {
			transform.Find ("Shadow").GetComponent<SpriteRenderer> ().sprite = cardSprite;
		}
		return cardSprite;
	}
	/// <summary>
	/// notification and positivity are empty, so the asset name is just the item word; for example,
	/// 5 loads "proteinbar". Codes 1 to 14 map to items, while 0, negatives and anything above 14
	/// load "beginner". Unlike the other name-based loaders, this one returns nothing and leaves
	/// any Shadow child untouched.
	/// </summary>
	public void LoadManagerCardTypeImage(int index){
		Sprite cardSprite;
		string notification = string.Empty;
		string positivity = string.Empty;

		switch (index){
		case 14:
			cardSprite = Resources.Load<Sprite> (notification+"tacticsmanagercard"+positivity);
			break;
		case 13:
			cardSprite = Resources.Load<Sprite> (notification+ "energybottletype2"+positivity);
			break;
		case 12:
			cardSprite = Resources.Load<Sprite> (notification+"physicaldrills"+positivity);
			break;
		case 11:
			cardSprite = Resources.Load<Sprite> (notification+ "abilityboost"+positivity);
			break;
		case 10:
			cardSprite = Resources.Load<Sprite> (notification+"formations"+positivity);
			break;
		case 9:
			cardSprite = Resources.Load<Sprite> (notification+"defensivedrills"+positivity);
			break;
		case 8:
			cardSprite = Resources.Load<Sprite> (notification+"attackingdrills"+positivity);
			break;
		case 7:
			cardSprite = Resources.Load<Sprite> (notification+"baselayer"+positivity);
			break;
		case 6:
			cardSprite = Resources.Load<Sprite> (notification+ "keepergloves"+positivity);
			break;
		case 5:
			cardSprite = Resources.Load<Sprite> (notification+"proteinbar"+positivity);
			break;
		case 4:
			cardSprite = Resources.Load<Sprite> (notification+"shinpads"+positivity);
			break;
		case 3:
			cardSprite = Resources.Load<Sprite> (notification+"dribblingboots"+positivity);
			break;
		case 2:
			cardSprite = Resources.Load<Sprite> (notification+ "passingboots"+positivity);
			break;
		case 1:
			cardSprite = Resources.Load<Sprite> (notification+ "shootingboots"+positivity);
			break;
		default:
			cardSprite = Resources.Load<Sprite>(notification+ "beginner"+positivity);
			break;
		}


		if (GetComponent<Image> () != null) {
			GetComponent<Image> ().sprite = cardSprite;
		} else {
			GetComponent<SpriteRenderer> ().sprite = cardSprite;
		}
	}
	/// <summary>
	/// Example: playerType 2 loads "tactic-elite-bgs" when isTactics is true and
	/// "card-back-elite-bg" when it is false. In the card-back family, -1 and 4 both load the
	/// legacy back. Codes outside the handled cases fall back to "tactic-good-bgs" in either
	/// family.
	/// </summary>
	public Sprite LoadCardTypeImage(int playerType){
		Sprite cardSprite;
		string backgroundAlt = "-bgs";
		string tactics = "tactic-";
		string cardBack = "card-back-";
		string backgroundThumb = "-bg";

		if (isTactics) {
			switch (playerType) {
			case 0:
				cardSprite = Resources.Load<Sprite> (tactics + "good" + backgroundAlt);
				break;
			case 1:
				cardSprite = Resources.Load<Sprite> (tactics + "superb" + backgroundAlt);
				break;
			case 2:
				cardSprite = Resources.Load<Sprite> (tactics + "elite" + backgroundAlt);
				break;
			case 3:
				cardSprite = Resources.Load<Sprite> (tactics + "legend" + backgroundAlt);
				break;
			case 4:
				cardSprite = Resources.Load<Sprite> (tactics + "legacy" + backgroundAlt);
				break;
			default:
				cardSprite = Resources.Load<Sprite> ("tactic-good" + backgroundAlt);
				break;
			}
		} else {
			switch (playerType) {
			case -1:
				cardSprite = Resources.Load<Sprite> (cardBack + "legacy" + backgroundThumb);
				break;
			case 0:
				cardSprite = Resources.Load<Sprite> (cardBack + "standard" + backgroundThumb);
				break;
			case 1:
				cardSprite = Resources.Load<Sprite> (cardBack + "superb" + backgroundThumb);
				break;
			case 2:
				cardSprite = Resources.Load<Sprite> (cardBack + "elite" + backgroundThumb);
				break;
			case 3:
				cardSprite = Resources.Load<Sprite> (cardBack + "legend" + backgroundThumb);
				break;
			case 4:
				cardSprite = Resources.Load<Sprite> (cardBack + "legacy" + backgroundThumb);
				break;
			default:
				cardSprite = Resources.Load<Sprite> ("tactic-good" + backgroundAlt);
				break;
			}
		}
	
		if (GetComponent<Image> () != null) {
			GetComponent<Image> ().sprite = cardSprite;
		} else {
			GetComponent<SpriteRenderer> ().sprite = cardSprite;
		}

		if (transform.Find ("Shadow") != null) {
			transform.Find ("Shadow").GetComponent<SpriteRenderer> ().sprite = cardSprite;
		}
		return cardSprite;
	}
	/// <summary>
	/// Takes the sprite straight from cardImagesFront by position, so playerType must run from 0 to
	/// the array length minus one; otherwise an IndexOutOfRangeException is thrown.
	/// </summary>
	public void LoadCardTypeImageFront(int playerType){
		var index = playerType;

		if (GetComponent<Image> () != null) {
			GetComponent<Image> ().sprite = cardImagesFront[index];
		} else {
			GetComponent<SpriteRenderer> ().sprite = cardImagesFront[index];
		}
	}
	/// <summary>
	/// Indexes filterButtonImages the same way, but only targets a SpriteRenderer, with no Image
	/// fallback.
	/// </summary>
	public void LoadSquadFilterButton(int filterType){
		var index = filterType;
		GetComponent<SpriteRenderer> ().sprite = filterButtonImages [index];
	}
}
