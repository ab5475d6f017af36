using UnityEngine;
using UnityEngine.UI;
using BRITEVEX.Player.PlayerAttributeFunctions;

/// <summary>
/// One attribute row of the upgrade screen. After a delay the value counts up from start to end
/// over increaseDuration seconds, the bar and colour following it; SkipIncrease shows the end
/// value at once.
/// </summary>
public class UpgradeAttributeRow : MonoBehaviour
{
    public float increaseDuration = 0.8f;

    private int startValue;
    private int endValue;
    private float delay;
    private float elapsed;
    private bool increasing = false;

    public void StartIncreaseTransition(int start, int end, float delay)
    {
        this.startValue = start;
        this.endValue = end;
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
        ShowValue(Mathf.RoundToInt(Mathf.Lerp(this.startValue, this.endValue, t)));
        if (t >= 1f)
        {
            this.increasing = false;
        }
    }

    private void ShowValue(int value)
    {
        transform.Find("PlayerModal-Attr").GetComponentInChildren<Text>().text = value.ToString();
        transform.Find("PlayerModal-Attr").GetComponent<SpriteRenderer>().color = PlayerAttributeFunctions.getAttributeDisplayColour(value);
        SpriteRenderer bar = transform.Find("ProgressBackground/ProgressCurrent").GetComponent<SpriteRenderer>();
        float barWidth = bar.GetComponent<RectTransform>().sizeDelta.x;
        bar.size = new Vector2(barWidth / 100 * value, bar.size.y);
        bar.color = PlayerAttributeFunctions.getAttributeDisplayColour(value);
    }
}
