/*
 * Builds the detail modal for one power card; powerCardDataID, level and levelProgress must be set
 * before FillPlayerModal. It fills the name, description, cost and image, then creates one boost
 * row per power listed for the card plus a duration row. It also adds a progress bar and, only
 * when an upgrade is available at 80 total levels, an upgrade footer whose button calls
 * PlayerFunctions.UpgradePowerCard. Card images come from the PowerCardImageController on
 * MenuGlobals, indexed by ID minus one.
 */
using BRITEVEX.Player.PlayerFunctions;
using UnityEngine;
using UnityEngine.UI;

public class PowerCardModal : MonoBehaviour
{
    public int powerCardDataID;
    public int level;
    public int levelProgress;
	public GameObject progressBarPrefab;
	public GameObject powerInfoPrefab = null;
	public GameObject upgradePlayerFooter = null;
	public RuntimeAnimatorController greenBox;

    protected GameObject footer;


    public void FillPlayerModal()
	{
		FillCardData();
		AddProgressBar();
        AddFooter();
    }

	public void FillCardData()
	{
		transform.Find("CardTemplate-Name").GetComponent<Text>().text = Util.getPowerCardName(powerCardDataID);
		AddBoostInfo();
		transform.Find("CardTemplate-BoostDescription").GetComponent<Text>().text = Util.getPowerCardDescription(powerCardDataID);
		transform.Find("CardTemplate-PowerCostText").GetComponent<Text>().text = Util.getPowerCardCost(powerCardDataID).ToString();

        PowerCardImageController powerCardImageController = GameObject.Find("MenuGlobals").GetComponent<PowerCardImageController>();
        // Sprites are 1-based by data ID, so ID 1 reads index 0.
        transform.Find("CardTemplate-Image").GetComponent<Image>().sprite = powerCardImageController.powerCardImages[powerCardDataID - 1];
    }

    protected void AddProgressBar()
	{
		GameObject periodProgress;
		Transform progressBar = transform.Find("CardTemplate-ProgressBar").transform;
		periodProgress = Instantiate(progressBarPrefab);
		periodProgress.transform.SetParent(progressBar, false);
		periodProgress.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

		int idealLevelProgress = PlayerFunctions.GetLevelProgressTarget(level, 80);
		int currentLevelProgress = levelProgress;

		periodProgress.transform.Find("CardTemplate-LevelOutterImage").GetComponent<ProgressBarController>().fillProgressBar(level, 80, levelProgress, "N", false);
		periodProgress.transform.Find("CardTemplate-LevelOutterImage").GetComponent<ProgressBarController>().startProgressBarTransition(currentLevelProgress, currentLevelProgress, idealLevelProgress, 2, false);
	}

	protected void AddBoostInfo()
	{
		GameObject boostInfo;
		// The powers list is indexed by the data ID itself. Row i goes into the slot named
		// CardTemplate-BoostInfo(i+1), so the prefab needs one slot per power.
		int[] powerText = PlayerFunctions.powerCardPowers[powerCardDataID].ToArray();
		for (int i = 0; i < powerText.Length; i++)
		{
			boostInfo = Instantiate(powerInfoPrefab);
			boostInfo.GetComponentInChildren<Text>().text = Util.getPowerBoostInfo(powerText[i]);
			boostInfo.transform.SetParent(transform.Find("CardTemplate-BoostInfo" + (i + 1).ToString()), false);
            boostInfo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
		}

        Transform durationPowerInfo = transform.Find("CardTemplate-BoostDuration");
        float currentDuration = Util.getPowerCardDuration(powerCardDataID, level);
        float nextLevelDuration = 0f;
        // Example: a duration of 5 now and 6 at the next level gives "Duration: 5s +1s"; without
        // an available upgrade only "Duration: 5s" appears.
        string uptoDateBoostInfo = "Duration: " + currentDuration + "s";

        boostInfo = Instantiate(powerInfoPrefab);
        boostInfo.transform.SetParent(durationPowerInfo, false);
        boostInfo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

        if (PlayerFunctions.IsUpgradeAvailable(level, 80, levelProgress, "N"))
        {
            // When an upgrade is available, the duration slot gets an Animator running the
            // greenBox controller.
            durationPowerInfo.gameObject.AddComponent<Animator>();
            durationPowerInfo.gameObject.GetComponent<Animator>().runtimeAnimatorController = greenBox;
            nextLevelDuration = Util.getPowerCardDuration(powerCardDataID, level + 1) - currentDuration;
            uptoDateBoostInfo = uptoDateBoostInfo + " +" + nextLevelDuration + "s";
        }

        boostInfo.GetComponentInChildren<Text>().text = uptoDateBoostInfo;

    }

    protected void AddFooter()
	{
		if (PlayerFunctions.IsUpgradeAvailable(level, 80, levelProgress, "N"))
		{
			Transform tempLocation = transform.Find("CardTemplate-Footer").transform;
			// footer is set only here, and AddFooterButtonsOnClick reads it, so that call must
			// come after this assignment.
			footer = Instantiate(upgradePlayerFooter, tempLocation, false);

			int xpGained = PlayerFunctions.GetLevelUpgradeXPGained(level, 80);
			int upgradeCost = PlayerFunctions.GetLevelUpgradeCost(level, 80);

			// The footer prefab's release button is hidden, and the footer shows the XP gained and
			// the cost of upgrading from the current level.
			footer.transform.Find("ButtonPanel").Find("PlayerModal-ReleaseBtn").gameObject.SetActive(false);
			footer.transform.Find("UpgradeInfo").Find("PlayerModal-UpgradeReward").GetComponent<Text>().text = xpGained.ToString();
			footer.transform.Find("ButtonPanel").Find("PlayerModal-UpgradeBtn").Find("PlayerModal-UpgradeAmount").GetComponent<Text>().text = upgradeCost.ToString();
			AddFooterButtonsOnClick();
			footer.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
		}
	}

    protected void AddFooterButtonsOnClick()
	{
		Transform upgradeBtn = footer.transform.Find("ButtonPanel").Find("PlayerModal-UpgradeBtn");
		if (upgradeBtn != null)
		{
			//Upgrade Button Params
			upgradeBtn.GetComponent<Button>().onClick.RemoveAllListeners();
			upgradeBtn.GetComponent<Button>().onClick.AddListener(delegate ()
			{
                // The delegate reads these fields when clicked, so it uses whatever values they
                // hold at that time.
                PlayerFunctions.UpgradePowerCard(powerCardDataID, level, levelProgress);
			});
		}

	}
}
