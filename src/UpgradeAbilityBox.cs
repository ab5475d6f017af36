using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One ability stat of the upgrade screen. The shown value ("AttrCurr") counts up as
/// UpgradeCountUp does, written as prefix + value with dp decimals + unit.
/// </summary>
public class UpgradeAbilityBox : UpgradeCountUp
{
    private string units;
    private string prefix;
    private int dp;

    public void StartIncreaseTransition(float start, float end, string units, string prefix, int dp, float delay)
    {
        this.units = units;
        this.prefix = prefix;
        this.dp = dp;
        StartCount(start, end, delay);
    }

    protected override void ShowValue(float value)
    {
        transform.Find("AttrCurr").GetComponent<Text>().text = this.prefix + value.ToString("F" + this.dp) + " " + this.units;
    }
}
