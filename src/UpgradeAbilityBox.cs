using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One ability stat of the upgrade screen. After a delay the shown value ("AttrCurr") counts from
/// start to end over increaseDuration seconds, written as prefix + value with dp decimals + unit;
/// SkipIncrease shows the end value at once.
/// </summary>
public class UpgradeAbilityBox : MonoBehaviour
{
    public float increaseDuration = 0.8f;

    private float startValue;
    private float endValue;
    private string units;
    private string prefix;
    private int dp;
    private float delay;
    private float elapsed;
    private bool increasing = false;

    public void StartIncreaseTransition(float start, float end, string units, string prefix, int dp, float delay)
    {
        this.startValue = start;
        this.endValue = end;
        this.units = units;
        this.prefix = prefix;
        this.dp = dp;
        this.delay = delay;
        this.elapsed = 0f;
        this.increasing = true;
        ShowValue(start);
    }

    public void SkipIncrease()
    {
        if (this.increasing)
        {
            this.increasing = false;
            ShowValue(this.endValue);
        }
    }

    void Update()
    {
        if (!this.increasing)
        {
            return;
        }
        this.elapsed += Time.deltaTime;
        if (this.elapsed < this.delay)
        {
            return;
        }
        float t = Mathf.Clamp01((this.elapsed - this.delay) / this.increaseDuration);
        ShowValue(Mathf.Lerp(this.startValue, this.endValue, t));
        if (t >= 1f)
        {
            this.increasing = false;
        }
    }

    private void ShowValue(float value)
    {
        transform.Find("AttrCurr").GetComponent<Text>().text = this.prefix + value.ToString("F" + this.dp) + " " + this.units;
    }
}
