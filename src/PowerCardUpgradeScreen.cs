/*
 * Draws the starting state of a power card upgrade screen: the level text, the card name, the card
 * image sized from the template's height, and a new level progress bar that is filled and then
 * animated.
 */
using BRITEVEX.Player.PlayerFunctions;
using UnityEngine;
using UnityEngine.UI;

public class PowerCardUpgradeScreen : MonoBehaviour
{
	public GameObject progressBarPrefab;

    protected GameObject progressBar;

	public void DrawUpgradeStart(int powerCardDataID, int level, int levelProgress)
	{
		transform.Find("Upgrade-Level").GetComponent<Text>().text = "Level " + level.ToString();
		transform.Find("Upgrade-PlayerName").GetComponent<Text>().text = Util.getPowerCardName(powerCardDataID);

        PowerCardImageController powerCardImageController = GameObject.Find("MenuGlobals").GetComponent<PowerCardImageController>();
        GameObject cardTemplate = transform.Find("CardTemplate-Image").gameObject;
        float height = cardTemplate.GetComponent<RectTransform>().rect.height;
        // Width is 0.86 of the height, rounded; for example, a height of 300 gives a width of 258.
        float width = height * 0.86f;
        width = Mathf.Round(width);
        cardTemplate.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        // The image index is the data ID minus one, matching the 1-based card IDs.
        cardTemplate.GetComponent<Image>().sprite = powerCardImageController.powerCardImages[powerCardDataID-1];
        cardTemplate.GetComponent<Outline>().effectColor = Util.HexToColour("B4B4B4FF");

        Transform progressBarContainer = transform.Find("CardTemplate-ProgressBar").transform;
		// Each call instantiates another bar into the container, and progressBar keeps only the
		// latest one.
		progressBar = Instantiate(progressBarPrefab);
		progressBar.transform.SetParent(progressBarContainer, false);
		progressBar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

		int maxLevelProgress = PlayerFunctions.GetLevelProgressTarget(level, 80);
		progressBar.transform.Find("CardTemplate-LevelOutterImage").GetComponent<ProgressBarController>().fillProgressBar(level, 80, levelProgress, "N", false);
		progressBar.transform.Find("CardTemplate-LevelOutterImage").GetComponent<ProgressBarController>().startProgressBarTransition(levelProgress, 0, maxLevelProgress, 5, false);
	}
}
