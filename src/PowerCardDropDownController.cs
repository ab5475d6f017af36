/*
 * Manages one shared option panel for power cards on the squad screen. On the first toggle it
 * creates four hidden panels (info and upgrade, for squad and for tactics) under the object named
 * SquadScreen. Showing a panel picks one of the four, reparents it under the tapped card and
 * rewires its buttons; hiding sends it back to SquadScreen. Tapping the same card again closes the
 * panel, and tapping another card moves it.
 */
using BRITEVEX.Player.PlayerFunctions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PowerCardDropDownController : MonoBehaviour
{
    public GameObject dropDownSquadInfoPrefab;
    public GameObject dropDownSquadUpgradePrefab;

    public GameObject dropDownTacticsInfoPrefab;
    public GameObject dropDownTacticsUpgradePrefab;

    public GameObject overlay;

    GameObject dropDownSquadInfo;
    GameObject dropDownSquadUpgrade;

	GameObject dropDownTacticsInfo;
	GameObject dropDownTacticsUpgrade;

    /// <summary>
    /// This is the panel currently chosen: the one HideDropDown hides and ShowHideDropDown returns.
    /// </summary>
    GameObject dropDownOpts;

    bool runOnceOnly;
    GameObject parentContainer;

    /// <summary>
    /// Holds the data ID of the last toggled card. Cards are told apart by this ID, not by object,
    /// and it starts at 0.
    /// </summary>
    int lastPowerCardDataID;

    PowerCardType cardType;
    bool showDropDownOpts;

    GameObject powerCardSelected;

    public void createInstances()
    {
        // GameObject.Find only sees active objects, so SquadScreen must be active at the first
        // toggle.
        parentContainer = GameObject.Find("SquadScreen");

        dropDownSquadInfo = Instantiate(dropDownSquadInfoPrefab);
        dropDownSquadInfo.transform.SetParent(parentContainer.transform, false);
        dropDownSquadInfo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        dropDownSquadInfo.SetActive(false);

        dropDownSquadUpgrade = Instantiate(dropDownSquadUpgradePrefab);
        dropDownSquadUpgrade.transform.SetParent(parentContainer.transform, false);
        dropDownSquadUpgrade.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        dropDownSquadUpgrade.SetActive(false);

		dropDownTacticsInfo = Instantiate(dropDownTacticsInfoPrefab);
		dropDownTacticsInfo.transform.SetParent(parentContainer.transform, false);
		dropDownTacticsInfo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        dropDownTacticsInfo.SetActive(false);

		dropDownTacticsUpgrade = Instantiate(dropDownTacticsUpgradePrefab);
		dropDownTacticsUpgrade.transform.SetParent(parentContainer.transform, false);
		dropDownTacticsUpgrade.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        dropDownTacticsUpgrade.SetActive(false);

    }

    public GameObject ShowHideDropDown(GameObject powercard)
    {
        // The panels are built lazily, once, on the first toggle.
        if (runOnceOnly == false)
        {
            createInstances();
            runOnceOnly = true;
        }

        int powerCardDataID = powercard.GetComponent<PowerCard>().powerCardDataID;

        if (showDropDownOpts == true)
        {
            HideDropDown();

            // Example: tapping card 3 shows its panel; tapping card 5 then hides that panel and
            // shows card 5's; tapping card 5 again only hides it.
            if (powerCardDataID != lastPowerCardDataID)
            {
                ShowDropDown(powercard);
            }

        }
        else
        {
            ShowDropDown(powercard);
        }

        lastPowerCardDataID = powerCardDataID;

        return dropDownOpts;
    }

    void ShowDropDown(GameObject powercard)
    {
		powerCardSelected = powercard;
		cardType = powerCardSelected.GetComponent<PowerCard>().cardType;
		int level = powerCardSelected.GetComponent<PowerCard>().level;
		int levelProgress = powerCardSelected.GetComponent<PowerCard>().levelProgress;
		int totalLevels = 80;
		// An upgrade panel is used when PlayerFunctions reports an upgrade available at 80 total
		// levels, otherwise the info panel. Any type other than SquadPowerCard uses the tactics
		// panels.
		if (PlayerFunctions.IsUpgradeAvailable(level, totalLevels, levelProgress, "N"))
		{
			if (cardType == PowerCardType.SquadPowerCard)
			{
				dropDownOpts = dropDownSquadUpgrade;
			}
			else
			{
				dropDownOpts = dropDownTacticsUpgrade;
			}
		}
		else
		{
			if (cardType == PowerCardType.SquadPowerCard)
			{
				dropDownOpts = dropDownSquadInfo;
			}
			else
			{
				dropDownOpts = dropDownTacticsInfo;
			}
		}
        RectTransform powerCardRectTransform = (RectTransform)powercard.transform;
        RectTransform dropDownOptsRectTransform = (RectTransform)dropDownOpts.transform;

        dropDownOpts.transform.SetParent(powerCardRectTransform, false);

        dropDownOptsRectTransform.anchoredPosition = new Vector2(0, -50);
        // The panel sits 50 units below the card's anchor and takes the card's width while keeping
        // its own height.
        dropDownOptsRectTransform.sizeDelta = new Vector2(powerCardRectTransform.rect.width, dropDownOptsRectTransform.rect.height);

        showDropDownOpts = true;
        dropDownOpts.SetActive(true);
        SetupDropDownOnClick(dropDownOpts);
    }

    public void HideDropDown()
    {
        // The flag guarantees dropDownOpts has been set before it is touched. The panel is then
        // moved back under SquadScreen at the origin.
        if (showDropDownOpts == true)
        {
            dropDownOpts.SetActive(false);
            dropDownOpts.transform.SetParent(parentContainer.transform, false);
            dropDownOpts.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            showDropDownOpts = false;
        }

    }

    void SetupDropDownOnClick(GameObject dropDownOpts)
    {
        if (dropDownOpts.transform.Find("CardTemplateInfoButton"))
        {
            // Listeners are cleared before adding because the same panel instance is reused on
            // every show and would otherwise collect one handler per show.
            dropDownOpts.transform.Find("CardTemplateInfoButton").GetComponent<Button>().onClick.RemoveAllListeners();

            dropDownOpts.transform.Find("CardTemplateInfoButton").GetComponent<Button>().onClick.AddListener(delegate
            {
                HideDropDown();
            });
        }
        if (dropDownOpts.transform.Find("CardTemplateUseButton"))
        {
            dropDownOpts.transform.Find("CardTemplateUseButton").GetComponent<Button>().onClick.RemoveAllListeners();

            dropDownOpts.transform.Find("CardTemplateUseButton").GetComponent<Button>().onClick.AddListener(delegate
            {
                HideDropDown();
                // After closing, the squad screen's world y is set to 0, with x and z kept.
                Vector3 screenPosition = GameObject.Find("SquadScreen").GetComponent<RectTransform>().position;
                float verticalPosition = 0f;
                GameObject.Find("SquadScreen").GetComponent<RectTransform>().position = new Vector3(screenPosition.x, verticalPosition, screenPosition.z);
            });
        }
    }

}
