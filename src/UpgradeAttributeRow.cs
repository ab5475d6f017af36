using UnityEngine;
using UnityEngine.UI;
using BRITEVEX.Player.PlayerAttributeFunctions;

/// <summary>
/// One attribute row of the upgrade screen. The whole-number value counts up as UpgradeCountUp
/// does, the bar and colour following it.
/// </summary>
public class UpgradeAttributeRow : UpgradeCountUp
{
    public void StartIncreaseTransition(int start, int end, float delay)
    {
        StartCount(start, end, delay);
    }

    protected override void ShowValue(float shown)
    {
        int value = Mathf.RoundToInt(shown);
        transform.Find("PlayerModal-Attr").GetComponentInChildren<Text>().text = value.ToString();
        transform.Find("PlayerModal-Attr").GetComponent<SpriteRenderer>().color = PlayerAttributeFunctions.getAttributeDisplayColour(value);
        SpriteRenderer bar = transform.Find("ProgressBackground/ProgressCurrent").GetComponent<SpriteRenderer>();
        float barWidth = bar.GetComponent<RectTransform>().sizeDelta.x;
        bar.size = new Vector2(barWidth / 100 * value, bar.size.y);
        bar.color = PlayerAttributeFunctions.getAttributeDisplayColour(value);
    }
}
