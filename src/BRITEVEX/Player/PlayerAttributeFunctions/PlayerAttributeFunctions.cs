/*
 * Turns a player's stored attribute numbers into the values, labels and colours shown on the
 * attribute rows of a UI container. drawAttributes is the main path. It asks
 * calcManagerBoostAttributes for a seven-slot percentage array summed from the club's manager
 * cards, and maps each attribute to its slot with GetManagerLevelAttributeBoost. It then scales
 * the base value by fitness and boost and writes the result through the set helpers into the row
 * picked by getAttributeGameObject. Goalkeepers and outfield players use separate attribute enums,
 * so most methods have an overload or a branch for each. drawAttributesFitness and
 * drawAttributesUpgrade fill extra change labels on the same rows, and colours come from fixed
 * value bands.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace BRITEVEX.Player.PlayerAttributeFunctions
{
    public static class PlayerAttributeFunctions
    {

		/// <summary>
		/// Reads the boost percentage for one outfield attribute from the seven-slot array at fixed
		/// positions: Tackling 1, Passing 2, Dribbling 3, Shooting 4, Strength 5, Pace 6. An empty
		/// array gives 0, and a non-empty one needs at least seven entries. These positions have to
		/// stay in step with the enum casts used to fill the array in calcManagerBoostAttributes.
		/// </summary>
		public static int GetManagerLevelAttributeBoost(GroupedOutfieldAttributes attr, int[] managerLevelUnlocks) {
			int attricNum = 0;
			if (managerLevelUnlocks.Length > 0) {
				switch (attr) {
				case GroupedOutfieldAttributes.Dribbling:
					attricNum = managerLevelUnlocks [3];
					break;
				case GroupedOutfieldAttributes.Pace:
					attricNum = managerLevelUnlocks [6];
					break;
				case GroupedOutfieldAttributes.Passing:
					attricNum = managerLevelUnlocks [2];
					break;
				case GroupedOutfieldAttributes.Shooting:
					attricNum = managerLevelUnlocks [4];
					break;
				case GroupedOutfieldAttributes.Strength:
					attricNum = managerLevelUnlocks [5];
					break;
				case GroupedOutfieldAttributes.Tackling:
					attricNum = managerLevelUnlocks [1];
					break;
				}
			}
			return attricNum;
		}
		/// <summary>
		/// Goalkeeper counterpart that reads Goalkeeping from slot 0, Passing from 2, Strength from
		/// 5 and Pace from 6, while any other enum value leaves the result at 0.
		/// </summary>
		public static int GetManagerLevelAttributeBoost(GroupedGKAttributes attr, int[] managerLevelUnlocks) {
			int attricNum = 0;
			if (managerLevelUnlocks.Length > 0) {
				switch (attr) {
				case GroupedGKAttributes.Goalkeeping:
					attricNum = managerLevelUnlocks [0];
					break;
				case GroupedGKAttributes.Pace:
					attricNum = managerLevelUnlocks [6];
					break;
				case GroupedGKAttributes.Passing:
					attricNum = managerLevelUnlocks [2];
					break;
				case GroupedGKAttributes.Strength:
					attricNum = managerLevelUnlocks [5];
					break;
				}
			}
			return attricNum;
		}

		/// <summary>
		/// Looks up the translated display name of an outfield attribute, and a value with no case
		/// returns an empty string.
		/// </summary>
		public static string GetAttributeString(GroupedOutfieldAttributes attr) {
			string retNum = string.Empty;
			switch (attr) {
			case GroupedOutfieldAttributes.Dribbling:
				retNum = Translation.GetText ("attr-dribbling");
				break;
			case GroupedOutfieldAttributes.Pace:
				retNum = Translation.GetText ("attr-pace");
				break;
			case GroupedOutfieldAttributes.Passing:
				retNum = Translation.GetText ("attr-passing");
				break;
			case GroupedOutfieldAttributes.Shooting:
				retNum = Translation.GetText ("attr-shooting");
				break;
			case GroupedOutfieldAttributes.Strength:
				retNum = Translation.GetText ("attr-strength");
				break;
			case GroupedOutfieldAttributes.Tackling:
				retNum = Translation.GetText ("attr-tackling");
				break;
			}
			return retNum;
		}
		/// <summary>
		/// Same lookup for goalkeeper attributes, which shares the pace, passing and strength keys
		/// with the outfield version.
		/// </summary>
		public static string GetAttributeString(GroupedGKAttributes attr) {
			string retNum = string.Empty;
			switch (attr) {
			case GroupedGKAttributes.Goalkeeping:
				retNum = Translation.GetText ("attr-goalkeeping");
				break;
			case GroupedGKAttributes.Pace:
				retNum = Translation.GetText ("attr-pace");
				break;
			case GroupedGKAttributes.Passing:
				retNum = Translation.GetText ("attr-passing");
				break;
			case GroupedGKAttributes.Strength:
				retNum = Translation.GetText ("attr-strength");
				break;
			}
			return retNum;
		}

		/// <summary>
		/// Sums the boost of every manager card that applies to a player of the given card type
		/// into a seven-slot array, indexed by the attribute enums cast to int. The club data is
		/// read from the object named GameManager, which must exist in the scene.
		/// </summary>
		public static int[] calcManagerBoostAttributes(int cardType) {

			GameObject GameManagerObject = GameObject.Find ("GameManager");
			GameManager GameManager = GameManagerObject.GetComponent<GameManager> ();

			int[] MBAttributes = new int[7];
			int cardBoost = 0;
			int cardApplies = 0;
			int cardPlayerCardType = 0;

			// With no card data every slot stays 0, so callers show no boost at all.
			if (GameManager.gameData.clubData.managerCardData == null) {
				return MBAttributes;
			}

			for (var i = 0; i < GameManager.gameData.clubData.managerCardData.Length; i++) {
				// Cards whose slot is 0 are skipped and add nothing.
				if (GameManager.gameData.clubData.managerCardData [i].managerCardSlot != 0) {
					cardBoost = GameManager.gameData.clubData.managerCardData [i].managerCardBoost;
					cardPlayerCardType = GameManager.gameData.clubData.managerCardData [i].managerCardPlayerCardType;
					cardApplies = 0;

					// From here on, a player of card type 3 is matched against cards meant for
					// type 2.
					if (cardType == 3) {
						cardType = 2;
					} //special handle for silver mcards

					// A card player type of 0 applies to every player, and any other stored type
					// is one above the player's card type. For example, a player of card type 2,
					// or 3 after remapping, picks up cards with managerCardPlayerCardType 3.
					if(cardPlayerCardType==0) {
						cardApplies=1;
					} else {
						if(cardPlayerCardType-1 == cardType) {
							cardApplies=1;
						}
					}
					if(cardApplies==1) {
						//It's for this player - lets give the boost
						switch(GameManager.gameData.clubData.managerCardData [i].managerCardDataTypeID)  {
						case 1: //Boost speed
							MBAttributes[(int)GroupedOutfieldAttributes.Pace]+=cardBoost;
							break;
						case 2: //Boost Passing
							MBAttributes[(int)GroupedOutfieldAttributes.Passing]+=cardBoost;
							break;
						case 3: //Boost Shooting
							MBAttributes[(int)GroupedOutfieldAttributes.Shooting]+=cardBoost;
							break;
						case 4: //Boost Tackling
							MBAttributes[(int)GroupedOutfieldAttributes.Tackling]+=cardBoost;
							break;
						case 5: //Boost strength
							MBAttributes[(int)GroupedOutfieldAttributes.Strength]+=cardBoost;
							break;
						case 6: //Boost Dribbling
							MBAttributes[(int)GroupedOutfieldAttributes.Dribbling]+=cardBoost;
							break;
						case 7: //Boost Goalkeeping
							MBAttributes[(int)GroupedGKAttributes.Goalkeeping]+=cardBoost;
							break;
						case 8: //Boost Attck
							MBAttributes[(int)GroupedOutfieldAttributes.Pace]+=cardBoost;
							MBAttributes[(int)GroupedOutfieldAttributes.Shooting]+=cardBoost;
							break;
						case 9: //Boost Defence
							MBAttributes[(int)GroupedOutfieldAttributes.Strength]+=cardBoost;
							MBAttributes[(int)GroupedOutfieldAttributes.Tackling]+=cardBoost;
							break;
						case 10: //Boost all
							MBAttributes[(int)GroupedOutfieldAttributes.Pace]+=cardBoost;
							MBAttributes[(int)GroupedOutfieldAttributes.Shooting]+=cardBoost;
							MBAttributes[(int)GroupedOutfieldAttributes.Passing]+=cardBoost;
							MBAttributes[(int)GroupedOutfieldAttributes.Strength]+=cardBoost;
							MBAttributes[(int)GroupedOutfieldAttributes.Tackling]+=cardBoost;
							MBAttributes[(int)GroupedGKAttributes.Goalkeeping]+=cardBoost;
							MBAttributes[(int)GroupedOutfieldAttributes.Dribbling]+=cardBoost;
							break;
						case 11: //Combination
							break;
						case 12: //Defence and setpiece 
							MBAttributes[(int)GroupedGKAttributes.Goalkeeping]+=cardBoost;
							MBAttributes[(int)GroupedOutfieldAttributes.Strength]+=cardBoost;
							break;
						case 13: //Combination
							break;
						case 14: //Combination
							break;
						}
					}
				}

			}



			return MBAttributes;
		}

        /// <summary>
        /// Fills every attribute row under attributesContainer for a goalkeeper or an outfield
        /// player, with attributes indexed by the matching enum value cast to int. With no
        /// PlayerData the card type is 0, so only cards for every player or with player card type 1
        /// count.
        /// </summary>
        public static void drawAttributes(bool isKeeper, int[] attributes, GameObject attributesContainer, float playerFitness = 1.0f, PlayerData PlayerData=null)
        {
			

			GameObject GameManagerObject = GameObject.Find ("GameManager");
			GameManager GameManager = GameManagerObject.GetComponent<GameManager> ();

			int[] ManagerBoostAttributes= new int[7];

			int cardType = 0;
			if (PlayerData != null) {
				cardType = PlayerFunctions.PlayerFunctions.GetPlayerCardType (PlayerData.rating, PlayerData.retired);
			}

			ManagerBoostAttributes = calcManagerBoostAttributes (cardType);

			float ManagerBoostAdjustor = 0;

			if (isKeeper)
            {
				foreach (var attr in Enum.GetValues(typeof(GroupedGKAttributes)))
                {
						// A boost of b percent becomes the factor (100 + b) / 100 in float
						// arithmetic, and 0 or less gives 1. For example, b = 10 gives 1.1, so a
						// base of 80 at fitness 0.9 shows RoundToInt(80 * 0.9 * 1.1) =
						// RoundToInt(79.2) = 79.
						ManagerBoostAdjustor = GetManagerLevelAttributeBoost (((GroupedGKAttributes)attr), ManagerBoostAttributes);
						if (ManagerBoostAdjustor > 0) {
							ManagerBoostAdjustor = (100 + ManagerBoostAdjustor) / 100;
						} else {
							ManagerBoostAdjustor = 1;
						}
					setAttribute(getAttributeGameObject((GroupedGKAttributes)attr, attributesContainer), Mathf.RoundToInt(attributes[(int)attr]*playerFitness*ManagerBoostAdjustor));
					// The percentage label is written only when the boost is above 0, and the
					// colour is taken from the same boosted value as the shown number.
					setAttributeManagerBoost (getAttributeGameObject ((GroupedGKAttributes)attr, attributesContainer), GetManagerLevelAttributeBoost ((GroupedGKAttributes)attr, ManagerBoostAttributes));
                    setAttributeColour(getAttributeGameObject((GroupedGKAttributes)attr, attributesContainer), Mathf.RoundToInt(attributes[(int)attr]*playerFitness*ManagerBoostAdjustor));
                }
            }
            else
            {
				foreach (var attr in Enum.GetValues(typeof(GroupedOutfieldAttributes)))
				{
						// Same scaling as the goalkeeper branch, applied to each outfield
						// attribute.
						ManagerBoostAdjustor = GetManagerLevelAttributeBoost (((GroupedOutfieldAttributes)attr), ManagerBoostAttributes);
						if (ManagerBoostAdjustor > 0) {
							ManagerBoostAdjustor = (100 + ManagerBoostAdjustor) / 100;
						} else {
							ManagerBoostAdjustor = 1;
						}

					setAttribute(getAttributeGameObject((GroupedOutfieldAttributes)attr, attributesContainer), Mathf.RoundToInt(attributes[(int)attr]*playerFitness*ManagerBoostAdjustor));
					setAttributeManagerBoost (getAttributeGameObject ((GroupedOutfieldAttributes)attr, attributesContainer), GetManagerLevelAttributeBoost ((GroupedOutfieldAttributes)attr, ManagerBoostAttributes));
                    setAttributeColour(getAttributeGameObject((GroupedOutfieldAttributes)attr, attributesContainer), Mathf.RoundToInt(attributes[(int)attr]*playerFitness*ManagerBoostAdjustor));
                }
            }
            
        }

        /// <summary>
        /// Writes the same FitnessChange into the fitness label of every attribute row. When it is
        /// 0 or negative no label is touched, so any earlier text stays.
        /// </summary>
        public static void drawAttributesFitness(bool isKeeper, GameObject attributesContainer, RuntimeAnimatorController greenBox, int FitnessChange)
        {
            if (isKeeper)
            {
                foreach (var attr in (GroupedGKAttributes[])Enum.GetValues(typeof(GroupedGKAttributes)))
                {
                    var change = FitnessChange;
                    if (change > 0)
                    {
                        setAttributeFitnessInfo(getAttributeGameObject(attr, attributesContainer), change, greenBox);
                    }
                }
            }
            else
            {
                foreach (var attr in (GroupedOutfieldAttributes[])Enum.GetValues(typeof(GroupedOutfieldAttributes)))
                {
                    var change = FitnessChange;
                    if (change > 0)
                    {
                        setAttributeFitnessInfo(getAttributeGameObject(attr, attributesContainer), change, greenBox);
                    }
                }
            }
        }

        /// <summary>
        /// For each attribute, shows how far upgradeAttributes exceeds attributes, so 72 upgraded
        /// to 75 shows "+3". Rows with no rise or a drop are left unchanged, and both arrays are
        /// indexed by the enum value cast to int.
        /// </summary>
        public static void drawAttributesUpgrade(bool isKeeper, int[] attributes, int[] upgradeAttributes, GameObject attributesContainer, RuntimeAnimatorController greenBox)
        {
            if (isKeeper)
            {
                foreach (var attr in (GroupedGKAttributes[])Enum.GetValues(typeof(GroupedGKAttributes)))
                {
                    var change = upgradeAttributes[(int)attr] - attributes[(int)attr];
                    if (change > 0)
                    {
                        setAttributeUpgradeInfo(getAttributeGameObject(attr, attributesContainer), change, greenBox);
                    }
                }
            }
            else
            {
                foreach (var attr in (GroupedOutfieldAttributes[])Enum.GetValues(typeof(GroupedOutfieldAttributes)))
                {
                    var change = upgradeAttributes[(int)attr] - attributes[(int)attr];
                    if (change > 0)
                    {
                        setAttributeUpgradeInfo(getAttributeGameObject(attr, attributesContainer), change, greenBox);
                    }
                }
            }
        }

        #region getAttribute
		/// <summary>
		/// Finds the row for a goalkeeper attribute by child name, and unmatched enum values fall
		/// through to the Goalkeeping row. Transform.Find returns null if the container has no
		/// child of that name.
		/// </summary>
		public static Transform getAttributeGameObject(GroupedGKAttributes attribute, GameObject attributesContainer)
        {
            switch (attribute)
            {
                case GroupedGKAttributes.Goalkeeping: 
                default:
                    return attributesContainer.transform.Find("PlayerModal-GoalkeepingOutter");
                case GroupedGKAttributes.Passing: 
                    return attributesContainer.transform.Find("PlayerModal-PassingOutter");
                case GroupedGKAttributes.Strength: 
                    return attributesContainer.transform.Find("PlayerModal-StrengthOutter");
                case GroupedGKAttributes.Pace: 
                    return attributesContainer.transform.Find("PlayerModal-PaceOutter");
            }
        }

		/// <summary>
		/// Outfield version, where unmatched values fall through to the Tackling row.
		/// </summary>
		public static Transform getAttributeGameObject(GroupedOutfieldAttributes attribute, GameObject attributesContainer)
        {
            switch (attribute)
            {
                case GroupedOutfieldAttributes.Tackling: 
                default:
                    return attributesContainer.transform.Find("PlayerModal-TacklingOutter");
                case GroupedOutfieldAttributes.Shooting: 
                    return attributesContainer.transform.Find("PlayerModal-ShootingOutter");
                case GroupedOutfieldAttributes.Passing: 
                    return attributesContainer.transform.Find("PlayerModal-PassingOutter");
                case GroupedOutfieldAttributes.Pace: 
                    return attributesContainer.transform.Find("PlayerModal-PaceOutter");
                case GroupedOutfieldAttributes.Strength: 
                    return attributesContainer.transform.Find("PlayerModal-StrengthOutter");
                case GroupedOutfieldAttributes.Dribbling: 
                    return attributesContainer.transform.Find("PlayerModal-DribblingOutter");
            }
        }
		/// <summary>
		/// Reads back the number shown in a row's PlayerModal-Attr text, and int.Parse throws if
		/// that text is not a plain integer.
		/// </summary>
		public static int getAttribute(Transform attribute) {
			var obj = (attribute.Find("PlayerModal-Attr").GetComponentInChildren<Text>());
			return int.Parse(obj.text);
		}

		/// <summary>
		/// Shows a boost of 10 as "+10%". For 0 or less it writes nothing, leaving any earlier text
		/// in place.
		/// </summary>
		public static void setAttributeManagerBoost(Transform attribute, int value) {
			if (value > 0) {
				var obj = (attribute.Find("PlayerModal-AttrManagerBoost").GetComponentInChildren<Text> ());
				obj.text = "+" + value.ToString () + "%";
			}
		}
        public static void setAttribute(Transform attribute, int value)
        {
            var obj = (attribute.Find("PlayerModal-Attr").GetComponentInChildren<Text>());
            obj.text = value.ToString();
        }

        /// <summary>
        /// The colour goes on the SpriteRenderer of the same PlayerModal-Attr child whose text
        /// setAttribute writes.
        /// </summary>
        public static void setAttributeColour(Transform attribute, int value)
        {
            var colour = getAttributeDisplayColour(value);
			attribute.Find("PlayerModal-Attr").GetComponent<SpriteRenderer>().color=getAttributeDisplayColour(value);
        }

        /// <summary>
        /// Writes the rise with a plus sign, so 3 shows "+3".
        /// </summary>
        public static void setAttributeIncreaseValue(Transform attribute, int increase)
        {
			attribute.Find("PlayerModal-AttrChange").GetComponent<Text>().text = "+" + increase.ToString();
        }

		/// <summary>
		/// Writes the value as a reduction, so 5 shows "-5%", while the shown caller passes it only
		/// when positive.
		/// </summary>
		public static void setAttributeFitnessValue(Transform attribute, int increase) {
			attribute.Find("PlayerModal-AttrFitness").GetComponent<Text>().text = "-" + increase.ToString()+"%";
		}


		/// <summary>
		/// Only writes the fitness label through setAttributeFitnessValue.
		/// </summary>
		public static void setAttributeFitnessInfo(Transform attribute, int increase, RuntimeAnimatorController greenBox) {
			setAttributeFitnessValue(attribute, increase);
		}

		/// <summary>
		/// Only writes the increase label through setAttributeIncreaseValue.
		/// </summary>
		public static void setAttributeUpgradeInfo(Transform attribute, int increase, RuntimeAnimatorController greenBox) {
			setAttributeIncreaseValue(attribute, increase);
		}
	
        /// <summary>
        /// Picks one of five colours by strict greater-than bands: above 85, 71 to 85, 51 to 70, 26
        /// to 50, and 25 or below, which keeps the starting value. For example, exactly 70 falls in
        /// the 51 to 70 band, and the chosen hex string is turned into a Color by Util.HexToColour.
        /// </summary>
        public static Color getAttributeDisplayColour(int attrValue)
        {
           
            var hex = "ce0202";
            if (attrValue > 85)
                hex = "06d20b";
            else if (attrValue > 70)
                hex = "028f05";
            else if (attrValue > 50)
                hex = "d2c106";
            else if (attrValue > 25)
                hex = "f78204";

            return Util.HexToColour(hex);
        }

        /// <summary>
        /// Uses the same five colours as getAttributeDisplayColour on a wider scale: above 170, 141
        /// to 170, 101 to 140, 51 to 100, and 50 or below.
        /// </summary>
        public static Color getChallengeDisplayColour(int attrValue)
        {

			
            var hex = "ce0202";
			if (attrValue > 170)
                hex = "06d20b";
			else if (attrValue > 140)
                hex = "028f05";
			else if (attrValue > 100)
                hex = "d2c106";
			else if (attrValue > 50)
                hex = "f78204";

            return Util.HexToColour(hex);
        }
		#endregion
    }
}
