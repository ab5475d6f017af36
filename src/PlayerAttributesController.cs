/*
 * Fills a player modal's attribute rows from integer ratings: each value of a grouped attribute
 * enum maps to a named child row under this transform, and that row's value text is set and its
 * value background is tinted by rating band. drawAttributes picks the goalkeeper or the outfield
 * enum, and both draw methods use the enum's integer value as the index into the ratings arrays,
 * so the arrays must be laid out in enum order. drawAttributesUpgrade compares current and
 * upgraded ratings and marks only the rows that rise. The goalkeeper and outfield enums share the
 * Passing, Strength and Pace rows.
 */
using UnityEngine;
using UnityEngine.UI;
using BRITEVEX.Player.PlayerAttributeFunctions;
using System;

public class PlayerAttributesController : MonoBehaviour {

	/// <summary>
	/// Enum.GetValues visits each defined enum value, so attributes must have an entry at every one
	/// of those integer values or the indexing throws IndexOutOfRangeException.
	/// </summary>
	public void drawAttributes(bool isKeeper, int[] attributes){
		if (isKeeper) {
			foreach (GroupedGKAttributes attr in Enum.GetValues (typeof(GroupedGKAttributes))) {
				this.setAttribute (this.getAttributeGameObject (attr), attributes [(int)attr]);
				this.setAttributeColour (this.getAttributeGameObject (attr), attributes [(int)attr]);
			}
		} else {
			foreach (GroupedOutfieldAttributes attr in Enum.GetValues (typeof(GroupedOutfieldAttributes))) {
				this.setAttribute (this.getAttributeGameObject (attr), attributes [(int)attr]);
				this.setAttributeColour (this.getAttributeGameObject (attr), attributes [(int)attr]);
			}
		}
	}

	/// <summary>
	/// Rows whose upgraded value equals or falls below the current one are left as they are, and
	/// nothing here clears a mark left by an earlier call. For example, current 60 and upgraded 64
	/// give a difference of 4, and the row shows "+ 4".
	/// </summary>
	public void drawAttributesUpgrade(bool isKeeper, int[] attributes, int[] upgradeAttributes){
		if (isKeeper) {
			foreach (GroupedGKAttributes attr in Enum.GetValues (typeof(GroupedGKAttributes))) {
				int difference = upgradeAttributes [(int)attr] - attributes [(int)attr];
				if (difference > 0) {
					this.setAttributeUpgradeInfo (this.getAttributeGameObject (attr), difference);
				}
			}
		} else {
			foreach (GroupedOutfieldAttributes attr in Enum.GetValues (typeof(GroupedOutfieldAttributes))) {
				int difference = upgradeAttributes [(int)attr] - attributes [(int)attr];
				if (difference > 0) {
					this.setAttributeUpgradeInfo (this.getAttributeGameObject (attr), difference);
				}
			}
		}
	}

	/// <summary>
	/// Any value not listed, including a cast of an undefined integer, falls to the default and
	/// resolves to the Goalkeeping row. Transform.Find returns null when the child is absent, and
	/// the callers in this class dereference the result, so the named child must exist.
	/// </summary>
	public Transform getAttributeGameObject(GroupedGKAttributes attribute){
		Transform trans = null;
		switch (attribute) {
		case GroupedGKAttributes.Goalkeeping:
		default:
			trans = this.transform.Find ("PlayerModal-GoalkeepingOutter");
			break;
		case GroupedGKAttributes.Passing:
			trans = this.transform.Find ("PlayerModal-PassingOutter");
			break;
		case GroupedGKAttributes.Strength:
			trans = this.transform.Find ("PlayerModal-StrengthOutter");
			break;
		case GroupedGKAttributes.Pace:
			trans = this.transform.Find ("PlayerModal-PaceOutter");
			break;
		}
		return trans;
	}

	/// <summary>
	/// As with the goalkeeper overload, unlisted values resolve to the Tackling row.
	/// </summary>
	public Transform getAttributeGameObject(GroupedOutfieldAttributes attribute){
		Transform trans = null;
		switch (attribute) {
		case GroupedOutfieldAttributes.Tackling:
		default:
			trans = this.transform.Find ("PlayerModal-TacklingOutter");
			break;
		case GroupedOutfieldAttributes.Shooting:
			trans = this.transform.Find ("PlayerModal-ShootingOutter");
			break;
		case GroupedOutfieldAttributes.Passing:
			trans = this.transform.Find ("PlayerModal-PassingOutter");
			break;
		case GroupedOutfieldAttributes.Pace:
			trans = this.transform.Find ("PlayerModal-PaceOutter");
			break;
		case GroupedOutfieldAttributes.Strength:
			trans = this.transform.Find ("PlayerModal-StrengthOutter");
			break;
		case GroupedOutfieldAttributes.Dribbling:
			trans = this.transform.Find ("PlayerModal-DribblingOutter");
			break;
		}
		return trans;
	}

	/// <summary>
	/// Reads back the number shown in the row's value text; int.Parse throws FormatException if
	/// that text is not an integer.
	/// </summary>
	public int getAttribute(Transform attribute){
		 return int.Parse(attribute.Find ("PlayerModal-Attr").GetComponentInChildren<Text>().text);
	}
	public void setAttribute(Transform attribute, int value){
		attribute.Find ("PlayerModal-Attr").GetComponentInChildren<Text>().text = value.ToString();
	}

	public void setAttributeColour(Transform attribute, int value){
		Color valueColour = PlayerAttributesController.getAttributeDisplayColour(value);
		attribute.Find ("PlayerModal-Attr").GetComponent<Image> ().color = PlayerAttributesController.getAttributeDisplayColour(value);
	}

	public void setAttributeUpgradeInfo(Transform attribute, int increase){
		attribute.GetComponent<Image> ().color = Util.HexToColour ("76C811");
		attribute.Find ("PlayerModal-AttrChange").GetComponent<Text> ().text = "+ " + increase.ToString ();
	}

	/// <summary>
	/// The bands use strict greater-than, so a boundary value drops to the lower band: 70 is not
	/// above 70 and gets the Average colour, and 86 is the lowest Excellent value. Negative values
	/// land in Poor.
	/// </summary>
	public static Color getAttributeDisplayColour(int attrValue){
		string colourHex = "06d20b";

		if (attrValue > 85) { //Excellent
			colourHex = "06d20b";
		} else if (attrValue > 70) { // Good
			colourHex = "028f05";
		} else if (attrValue > 50){ // Average
			colourHex = "d2c106";
		} else if (attrValue > 25)  { // Bad
			colourHex = "f78204";
		} else { // Poor
			colourHex = "ce0202";
		}
		return Util.HexToColour (colourHex);
	}
}
