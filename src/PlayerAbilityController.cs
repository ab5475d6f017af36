using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using BRITEVEX.Player.PlayerFunctions;

public class PlayerAbilityController : MonoBehaviour {

    public RuntimeAnimatorController greenBox;
    public GameObject testTooltip;

    /// <summary>
    /// Fills up to three stat rows named SpecialAbilitiesStat1..3 from the ability's stats at this
    /// level.
    /// </summary>
    public void fillAbility(int playerDataId, int abilityId, int level, int levelProgress, int rating, int positionId, string retired)
    {

        PlayerAbilityImageController imageController = GameObject.Find("MenuGlobals").GetComponent<PlayerAbilityImageController>();

        ConfigPowerCardData[] abilities = GameManager.Instance().configData.configPowerCards;
        // abilityId indexes the config array directly, so it must be below its length.
        ConfigPowerCardData currentAbility = abilities[abilityId];

		Transform playerDetails = this.transform;
		Transform abilityImage = playerDetails.Find("Ability1Icon");
		imageController.LoadAbilityImage(abilityId, abilityImage);

		string abilityDescription = "<size=14>"+currentAbility.abilityName+"</size>\n" + currentAbility.abilityDesc;
        
        playerDetails.Find("DesciptionText").GetComponent<Text>().text = currentAbility.abilityName;
        Transform infoEnergy = playerDetails.Find("Ability1Icon").transform;
        GameObject energyInfoToolTip = ToolTipController.Instance().CreateToolTip(currentAbility.abilityDesc, infoEnergy);
        infoEnergy.GetComponent<Button>().onClick.AddListener(() =>
        {
            ToolTipController.Instance().ShowToolTip(energyInfoToolTip, infoEnergy);
        });
		//If this player is not at max level
		bool upgradeAvailable = PlayerFunctions.IsUpgradeAvailable(level, rating, levelProgress, retired);		

		//Get list of Ability Stat Data from all current stats our current ability has
		List<AbilityStatData> currentStats = PlayerFunctions.GetAbilityStats(abilityId, level);
		List<AbilityStatData> nextLevelStats = null;

		//We can calculate the levelUp value if we obtain the next based upon each stat's index in each array
		//First check that this player is not at max level
		if (upgradeAvailable == true) {
			
			nextLevelStats = PlayerFunctions.GetAbilityStats (abilityId, level+1);
		}

		int statsAvailable = 0;

		for(int i = 0; i < currentStats.Count; i++)
		{
			
			string currentStatString = string.Empty;
			string nextLevelStatString = string.Empty;

			// Type 7 stats are skipped, and rows are named by the count filled so far, so
			// filled rows stay contiguous.
			if (currentStats[i].type == 7) {
				continue;
			}

			GameObject currentStat = transform.Find("SpecialAbilitiesStat"+(statsAvailable+1).ToString()).gameObject;

			if (currentStats[i].type == 5) {
				
				currentStatString = PlayerFunctions.GetAbilityAffectedString ((int)currentStats [i].value);
			}
			else if(currentStats[i].unit != string.Empty){
				
				currentStatString = currentStats[i].value.ToString ("F" + currentStats [i].numDP) + currentStats [i].unit;
			}
			else{
			
				currentStatString = currentStats [i].value.ToString ("F" + currentStats [i].numDP);
			}

			currentStatString = currentStats [i].prefix + currentStatString;

			if (upgradeAvailable == true) {
				
				// Next level stats are matched to current ones by index, so both lists must list
				// stats in the same order.
				float diff = nextLevelStats [i].value - currentStats [i].value;

				// The gain's decimal places are capped at 1, e.g. a gain of 0.25 shows as "+0.3"
				// or "+0.2" after rounding.
				currentStats [i].numDP = Util.GetNumDecimalPlaces (diff);

				if (currentStats [i].numDP > 1) {
					currentStats [i].numDP = 1;
				}

				if (diff != 0.0f)//Do not set this value if it does not change when the player levels up, it looks stupid.
				{
					if (currentStats [i].unit != string.Empty) {

						nextLevelStatString = diff.ToString ("F" + currentStats [i].numDP) + currentStats [i].unit;
					} else {

						nextLevelStatString = diff.ToString ("F" + currentStats [i].numDP);
					}

					nextLevelStatString = diff > 0 ? "+"+nextLevelStatString : nextLevelStatString;
				}

			}



			if (nextLevelStatString != string.Empty) {
				currentStat.transform.Find ("StatChange").GetComponent<Text> ().text = nextLevelStatString;
			} else {
				currentStat.transform.Find ("StatChange").gameObject.SetActive (false);
			}

			currentStat.transform.Find("Stat").GetComponent<Text>().text = currentStatString;
			currentStat.transform.Find ("StatName").GetComponent<Text> ().text = currentStats[i].name;

			// Positive types use the shared stat icons; type 0 or below uses a custom icon chosen
			// by the stat's id.
			if (currentStats[i].type > 0) {
				imageController.LoadAbilityStatImage (currentStats [i].type, currentStat.transform.Find ("StatImg"));
			} else {
				imageController.LoadAbilityCustomStatImage (currentStats [i].id, currentStat.transform.Find ("StatImg"));
			}

            currentStat.SetActive(true);
            statsAvailable++;
        }

        // Hides rows from 3 down past the number filled, e.g. 2 stats filled hides only row 3.
        for(int i = 3; i > statsAvailable; i--)
        {
            transform.Find("SpecialAbilitiesStat" + i.ToString()).gameObject.SetActive(false);
        }
    }
}
