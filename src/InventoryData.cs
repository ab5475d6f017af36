/*
 * Holds one manager card's values on a UI card object and draws them into a cloned card template.
 * fillDataFields copies entry ListValue of the club's managerCardData into the public fields.
 * refillDataFieldsPassedIn copies them from another InventoryData instead. Both then pass the
 * InventoryData on this GameObject to fillPlayerCard, which writes the name, use count,
 * description, level, player types and images into the clone's named children. The fields must be
 * set before fillPlayerCard reads them.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryData : MonoBehaviour {

	public GameManager gm;
	public int InventorymanagerCardID;
	public int InventorymanagerCardDataTypeID;
	public int InventorymanagerCardType;
	public string InventorymanagerCardName;
	public int InventorymanagerCardAttribute;
	public int InventorymanagerCardAttributeGroup;
	public int InventorymanagerCardPosition;
	public int InventorymanagerCardPlayerCardType;
	public int InventorymanagerCardNumUses;
	public int InventorymanagerCardBoost;
	public int InventorymanagerCardLevel;
	public int InventorymanagerCardSlot;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	/// <summary>
	/// ListValue must be a valid index into managerCardData, otherwise the indexer throws before
	/// any field is set. GameManager is found by name on each call and kept in the public gm field.
	/// </summary>
	public void fillDataFields(GameObject clone, int ListValue)
	{
		gm = GameObject.Find("GameManager").GetComponent<GameManager>();

		InventorymanagerCardID =gm.gameData.clubData.managerCardData[ListValue].managerCardID;
		InventorymanagerCardDataTypeID = gm.gameData.clubData.managerCardData[ListValue].managerCardDataTypeID;
		InventorymanagerCardType = gm.gameData.clubData.managerCardData[ListValue].managerCardType;
		InventorymanagerCardName = gm.gameData.clubData.managerCardData[ListValue].managerCardName;
		InventorymanagerCardAttribute = gm.gameData.clubData.managerCardData[ListValue].managerCardAttribute;
		InventorymanagerCardAttributeGroup = gm.gameData.clubData.managerCardData[ListValue].managerCardAttributeGroup;
		InventorymanagerCardPosition = gm.gameData.clubData.managerCardData[ListValue].managerCardPosition;
		InventorymanagerCardPlayerCardType = gm.gameData.clubData.managerCardData[ListValue].managerCardPlayerCardType;
		InventorymanagerCardNumUses = gm.gameData.clubData.managerCardData[ListValue].managerCardNumUses;
		InventorymanagerCardBoost = gm.gameData.clubData.managerCardData[ListValue].managerCardBoost;
		InventorymanagerCardLevel = gm.gameData.clubData.managerCardData[ListValue].managerCardLevel;
		InventorymanagerCardSlot = gm.gameData.clubData.managerCardData[ListValue].managerCardSlot;

		// GetComponent returns the InventoryData on this GameObject, which is this component when
		// the object carries only one. The values just copied are what gets drawn.
		fillPlayerCard (clone, GetComponent<InventoryData>());
	}

	public void fillPlayerCard(GameObject clone, InventoryData data)
	{
		Transform cardContents = clone.transform;
		// The title comes from the player card type and card type, not from the stored card name.
		cardContents.Find ("CardTemplate-Name").GetComponent<Text> ().text = Util.GetmanagerCardName(data.InventorymanagerCardPlayerCardType, data.InventorymanagerCardType);
		 
		// The use count goes into the position text slot with an "x" prefix. For example, 3 uses
		// shows as x3.
		cardContents.Find ("CardTemplate-ImagePosition/CardTemplate-Position").GetComponent<Text> ().text ="x"+data.InventorymanagerCardNumUses.ToString();

		cardContents.Find ("CardTemplate-Description").GetComponent<Text> ().text = Util.getManagerCardDescription(data.InventorymanagerCardDataTypeID,data.InventorymanagerCardBoost);
		// The short level label is followed directly by the number. Level 5 becomes that label
		// followed by 5.
		cardContents.Find ("CardTemplate-Level").GetComponent<Text> ().text = Translation.GetText("level-short") + data.InventorymanagerCardLevel;

		// The player card type is passed minus one, so a stored type of 1 reaches the helper as 0.
		cardContents.Find ("CardTemplate-PlayerType").GetComponent<Text>().text = Util.getManagerCardPlayers(data.InventorymanagerCardDataTypeID, data.InventorymanagerCardPlayerCardType-1);
		cardContents.Find ("CardTemplate-Background").GetComponent<CardImageController>().LoadManagerCardTypeFrontImage(data.InventorymanagerCardType);


		cardContents.Find ("CardTemplate-Image").GetComponent<CardImageController>().LoadManagerCardTypeImage(data.InventorymanagerCardDataTypeID);

		// The Shadows object under the background is always hidden on inventory cards.
		cardContents.Find ("CardTemplate-Background/Shadows").gameObject.SetActive (false);
	}
	/// <summary>
	/// Copies all twelve fields from data onto this component and then redraws the clone. Of these
	/// fields, fillPlayerCard reads the type, data type, player card type, uses, boost and level.
	/// </summary>
	public void refillDataFieldsPassedIn(GameObject clone, InventoryData data)
	{  

		Transform cardContents = clone.transform;
 
		InventorymanagerCardID =data.InventorymanagerCardID;
		InventorymanagerCardDataTypeID = data.InventorymanagerCardDataTypeID;
		InventorymanagerCardType = data.InventorymanagerCardType;
		InventorymanagerCardName = data.InventorymanagerCardName;
		InventorymanagerCardAttribute = data.InventorymanagerCardAttribute;
		InventorymanagerCardAttributeGroup = data.InventorymanagerCardAttributeGroup;
		InventorymanagerCardPosition = data.InventorymanagerCardPosition;
		InventorymanagerCardPlayerCardType =data.InventorymanagerCardPlayerCardType;
		InventorymanagerCardNumUses = data.InventorymanagerCardNumUses;
		InventorymanagerCardBoost = data.InventorymanagerCardBoost;
		InventorymanagerCardLevel =data.InventorymanagerCardLevel;
		InventorymanagerCardSlot = data.InventorymanagerCardSlot;

		fillPlayerCard (clone, GetComponent<InventoryData>());
	}
}
