using UnityEngine;

/// <summary>
/// A value of the upgrade screen that, after a delay, counts from start to end over
/// increaseDuration seconds; SkipIncrease shows the end value at once. Subclasses show the value.
/// </summary>
public abstract class UpgradeCountUp : MonoBehaviour
{
    public float increaseDuration = 0.8f;

    private float startValue;
    private float endValue;
    private float delay;
    private float elapsed;
    private bool increasing = false;

    protected void StartCount(float start, float end, float delay)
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
        ShowValue(Mathf.Lerp(this.startValue, this.endValue, t));
        if (t >= 1f)
        {
            this.increasing = false;
        }
    }

    protected abstract void ShowValue(float value);
}
