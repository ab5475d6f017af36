/*
 * Sets this object's UI Text once, in Start, to the translated string for textToGet, looked up by
 * key through Translation.GetText.
 */
using UnityEngine;

public class PitchButtonTranslations : MonoBehaviour {
	public TranslationString textToGet;

	/// <summary>
	/// The values are explicit because Unity serializes enum fields as their integer values;
	/// changing a number remaps what existing objects show.
	/// </summary>
	public enum TranslationString {
		PASS = 0,
		SHOOT = 1,
		TACKLE = 2,
		STANDINGTACKLE = 3,
		CHALLENGE = 4,
		TACTICS = 5,
		PLEASE_WAIT = 6,
		TACTICAL_CHANGES = 7,
		SUBSTITUTIONS = 8,
		UNDO = 9,
		CONFIRM = 10,
		SKIP_TUTORIAL = 11,
		DRAW = 12
	}

	void Start () {
		// A textToGet value with no matching case leaves the Text empty.
		string textString = string.Empty;

		switch (textToGet) {
		case TranslationString.PASS:
			textString = Translation.GetText ("match-pass");
			break;
		case TranslationString.SHOOT:
			textString = Translation.GetText ("match-shoot");
			break;
		case TranslationString.TACKLE:
			textString = Translation.GetText ("match-slide-tackle");
			break;
		case TranslationString.STANDINGTACKLE:
			textString = Translation.GetText ("match-tackle");
			break;
		case TranslationString.CHALLENGE:
			// Only the challenge label is uppercased here; every other key is used as returned.
			textString = Translation.GetText ("challenge").ToUpper ();
			break;
		case TranslationString.TACTICS:
			textString = Translation.GetText ("squadscreen-tactics");
			break;
		case TranslationString.PLEASE_WAIT:
			textString = Translation.GetText ("please-wait");
			break;
		case TranslationString.TACTICAL_CHANGES:
			textString = Translation.GetText ("tactical-changes");
			break;
		case TranslationString.SUBSTITUTIONS:
			textString = Translation.GetText ("squadscreen-substitutes");
			break;
		case TranslationString.UNDO:
			textString = Translation.GetText ("undo");
			break;
		case TranslationString.CONFIRM:
			textString = Translation.GetText ("dp-conf");
			break;
		case TranslationString.SKIP_TUTORIAL:
			textString = Translation.GetText ("tutorial-skip");
			break;
		case TranslationString.DRAW:
			textString = Translation.GetText ("match-draw");
			break;
		}

		// This runs only in Start, so later changes to textToGet or to the language do not update
		// the label.
		GetComponent<UnityEngine.UI.Text> ().text = textString;
	}
}
