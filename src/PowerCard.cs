/*
 * Drives one power card in a list. FillPowerCard shows its cost and image and, when the card is
 * unlocked, hides the lock and adds a level progress bar. setOnclickHandlers records the card type
 * and makes a click ask the PowerCardDropDownController on MenuGlobals to toggle the dropdown for
 * this card.
 */
using BRITEVEX.Player.PlayerFunctions;
using UnityEngine;
using UnityEngine.UI;

public class PowerCard : MonoBehaviour
{

    public GameObject progressBarPrefab;
	public PowerCardType cardType;
	public int powerCardDataID;
	public int level;
	public int levelProgress;
	public int powerCost;
	public bool unlocked;

	public void FillPowerCard()
	{
		FillCardData();
	}

	protected void AddProgressBar()
	{
		GameObject periodProgress;
		Transform progressBar = transform.Find("CardTemplate-ProgressBar").transform;
		periodProgress = Instantiate(progressBarPrefab);
		periodProgress.transform.SetParent(progressBar, false);
		periodProgress.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

		// 80 is passed as the total level count here and to both bar calls. The bar fills for the
		// stored level, then transitions from the current progress toward that level's target.
		int idealLevelProgress = PlayerFunctions.GetLevelProgressTarget(level, 80);
		int currentLevelProgress = levelProgress;

		periodProgress.transform.Find("CardTemplate-LevelOutterImage").GetComponent<ProgressBarController>().fillProgressBar(level, 80, levelProgress, "N", false);
		periodProgress.transform.Find("CardTemplate-LevelOutterImage").GetComponent<ProgressBarController>().startProgressBarTransition(currentLevelProgress, currentLevelProgress, idealLevelProgress, 2, false);
	}

	public void setOnclickHandlers(PowerCardType type)
	{
		cardType = type;
		// Squad and tactics cards get the same listener, and any other type gets none. Each call
		// adds one more listener to the Button.
		if (type == PowerCardType.SquadPowerCard)
		{
            AddSquadPlayerOptsOnClick();
		}
		else if (type == PowerCardType.TacticsPowerCard)
		{
            AddSquadPlayerOptsOnClick();
		}
	}

	public void AddSquadPlayerOptsOnClick()
	{
		GetComponent<Button>().onClick.AddListener(delegate ()
		{
			GameObject.Find("MenuGlobals").GetComponent<PowerCardDropDownController>().ShowHideDropDown(gameObject);
		});
	}

    public void FillCardData()
    {
        transform.Find("CardTemplate-PowerCostText").GetComponent<Text>().text = powerCost.ToString();

        transform.Find("CardTemplate-Image").GetComponent<PowerCardImageController>().LoadCardTypeImage(powerCardDataID);

        //Set the lock image
        if (unlocked)
        {
            transform.Find("LockedImage").gameObject.SetActive(false);
            AddProgressBar();
        }
        else
        {

        }
    }
}
