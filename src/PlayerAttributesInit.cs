/*
 * Labels the player modal's attribute rows and sets the sorting layer of their value sprites.
 * Start calls setAttributeNames once, which writes the display string for each outfield attribute
 * and for Goalkeeping into each row's description text; the goalkeeper's Passing, Strength and
 * Pace reuse the outfield rows and their labels. The row child names match the ones
 * PlayerAttributesController resolves.
 */
using UnityEngine;
using UnityEngine.UI;
using BRITEVEX.Player.PlayerAttributeFunctions;

public class PlayerAttributesInit : MonoBehaviour {
	// Use this for initialization
	void Start () {
		this.setAttributeNames ();
	}

	public void setAttributeNames(){
		this.setAttributeName (this.transform.Find ("PlayerModal-TacklingOutter"), PlayerAttributeFunctions.GetAttributeString (GroupedOutfieldAttributes.Tackling));
		this.setAttributeName (this.transform.Find ("PlayerModal-PassingOutter"), PlayerAttributeFunctions.GetAttributeString(GroupedOutfieldAttributes.Passing));	
		this.setAttributeName (this.transform.Find ("PlayerModal-StrengthOutter"), PlayerAttributeFunctions.GetAttributeString(GroupedOutfieldAttributes.Strength));
		this.setAttributeName (this.transform.Find ("PlayerModal-ShootingOutter"), PlayerAttributeFunctions.GetAttributeString(GroupedOutfieldAttributes.Shooting));	
		this.setAttributeName (this.transform.Find ("PlayerModal-PaceOutter"), PlayerAttributeFunctions.GetAttributeString(GroupedOutfieldAttributes.Pace));
		this.setAttributeName (this.transform.Find ("PlayerModal-DribblingOutter"), PlayerAttributeFunctions.GetAttributeString(GroupedOutfieldAttributes.Dribbling));

		this.setAttributeName (this.transform.Find ("PlayerModal-GoalkeepingOutter"), PlayerAttributeFunctions.GetAttributeString(GroupedGKAttributes.Goalkeeping));
	}

	/// <summary>
	/// Applies the same sorting layer name to the SpriteRenderer on each row's value child, for all
	/// seven rows.
	/// </summary>
	public void setAttributeSortingLayers(string sortingLayer){
		this.setAttributeSortingLayer (this.transform.Find ("PlayerModal-TacklingOutter"), sortingLayer);
		this.setAttributeSortingLayer (this.transform.Find ("PlayerModal-PassingOutter"), sortingLayer);	
		this.setAttributeSortingLayer (this.transform.Find ("PlayerModal-StrengthOutter"), sortingLayer);
		this.setAttributeSortingLayer (this.transform.Find ("PlayerModal-ShootingOutter"), sortingLayer);	
		this.setAttributeSortingLayer (this.transform.Find ("PlayerModal-PaceOutter"), sortingLayer);
		this.setAttributeSortingLayer (this.transform.Find ("PlayerModal-DribblingOutter"), sortingLayer);
		this.setAttributeSortingLayer (this.transform.Find ("PlayerModal-GoalkeepingOutter"), sortingLayer);
	}
		
	/// <summary>
	/// A missing row is skipped, but once the row exists, its PlayerModal-Desc child and that
	/// child's Text component must be present.
	/// </summary>
	public void setAttributeName(Transform trans, string name){
		if (trans != null) {
			trans.Find ("PlayerModal-Desc").GetComponent<Text>().text = name;
		}
	}

	/// <summary>
	/// Same rule as setAttributeName: an absent row is ignored, while a present row's
	/// PlayerModal-Attr child needs a SpriteRenderer.
	/// </summary>
	public void setAttributeSortingLayer(Transform trans, string sortingLayer){
		if (trans != null) {
			trans.Find ("PlayerModal-Attr").GetComponent<SpriteRenderer>().sortingLayerName = sortingLayer;
		}
	}
}
