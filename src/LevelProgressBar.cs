/*
 * Renders a level card's progress bar by fetching the progress target for the level and rating,
 * sizing the outer image's width in proportion to progress, and writing the level number and a
 * "progress / target" label into child elements. The full width is the element's own width minus
 * the bar's left offset on both sides, and the fill stops at full width once progress reaches the
 * target.
 */
using UnityEngine;
using UnityEngine.UI;
using BRITEVEX.Player.PlayerFunctions;

public class LevelProgressBar : MonoBehaviour {
    public Sprite greenArrow;
    public Sprite greenStar;

    public int playerRating;
    public int playerLevel;
    public int playerLevelProgress;

    public void drawProgressBar(int level, int playerRating, int levelProgress) {
        Transform transform = base.transform;

        RectTransform outterImage = (RectTransform)transform.Find("CardTemplate-LevelOutterImage").transform;

        int levelProgressTarget = PlayerFunctions.GetLevelProgressTarget(level, playerRating);
        string levelProgressString = levelProgress.ToString() + " / " + levelProgressTarget.ToString();

        //== Progress Bar ==
        float progressBarWidth = getLevelProgressWidth(levelProgress, levelProgressTarget);
        float progressBarHeight = outterImage.rect.height;
        // Reuses the current height so only the width changes.
        outterImage.sizeDelta = new Vector2(progressBarWidth, progressBarHeight);

        //== Star Image and Text ==
        transform.Find("CardTemplate-LevelStar").Find("CardTemplate-LevelStarRating").GetComponent<Text>().text = level.ToString();

        //== Level Text ==
        transform.Find("CardTemplate-LevelProgress").GetComponent<Text>().text = levelProgressString;
    }

    // Gets the max width of this progress bar element
    protected float getLevelProgressMaxWidth() {
        // Subtracting twice the bar's anchored x leaves equal margins on each side; for example, a
        // width of 200 with x of 10 gives 180.
        float levelProgressBodyWidth = ((RectTransform)this.transform).rect.width;

        // Take off the left pixel offset
        levelProgressBodyWidth -= ((RectTransform)this.transform.Find("CardTemplate-LevelOutterImage")).anchoredPosition.x * 2;

        return levelProgressBodyWidth;
    }

    // Calculates the required width based on the inputs and the overall parent width
    protected float getLevelProgressWidth(int levelProgress, int levelProgressTarget) {
        float levelProgressMaxWidth = getLevelProgressMaxWidth();

        // The float cast avoids integer division: 30 of 120 gives 0.25, so 180 becomes 45. A zero
        // target yields infinity or NaN, and both fail the < 1 test, giving full width.
        float percentage = (float)levelProgress / levelProgressTarget;
        percentage = percentage < 1 ? percentage : 1;

        return levelProgressMaxWidth * percentage;
    }
}
