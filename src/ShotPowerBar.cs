/*
 * Draws an animated power meter in one of two layouts chosen by isGoalkeeper. A shooter gets a
 * single fill image, and a goalkeeper gets a left and right pair plus reflex overlays. SetPower or
 * SetGKPower stores a target, and Update then eases each image from its last settled value toward
 * that target over timeToFill seconds before snapping and recording the new settled value. A
 * separate locked fill, set from an attribute, covers the part of the bar above that attribute.
 * Start must run before any setter, since it looks up the images.
 */
using UnityEngine;
using UnityEngine.UI;

/*
    This script is attached to a UI element RectTransform and takes a power value to display (0-100) and displays the visual
    of a bar-graph. The bar is made up of one Image Sprite that has its FillAmount set to the power value. Another version of the bar, stored
    in the same prefab, is a locked version of the bar that is shown next as well for the upper limit
*/

public class ShotPowerBar : MonoBehaviour {

    private float shootingAttr = 0f;
    private float gkAttr = 0.0f;
    private Image barFill, barFillL, barFillR;
    private Image barFillLReflex, barFillRReflex;
    private Image lockedFill;
    private bool filling;
    /// <summary>
    /// Length of a fill in seconds; because the time factor is squared, the bar is a quarter of the
    /// way there at half this time.
    /// </summary>
    private float timeToFill = 0.2f;
    private float fillTime;
    private float targetFillAmount;
    private float targetFillAmountScaledPlus;
    private float targetFillAmountScaledMinus;
    /// <summary>
    /// Settled values each animation starts from; they change only when an animation snaps at its
    /// end or in ResetBar.
    /// </summary>
    private float currentFillAmount;
    private float currentFillAmountL, currentFillAmountR;
    private float barHeight;
    private bool isLeft;
    /// <summary>
    /// While true, power above 90 no longer shows the threshold colour; ResetBar clears it.
    /// </summary>
    private bool reflexesUsed;
    public bool isGoalkeeper = false;
    private Color normalGKBarColour =Util.HexToColour("FFFFFFD2");
	private Color thresholdGKBarColour =Util.HexToColour("FF1111D2");
	void Start () 
	{
        if (!isGoalkeeper)
        {
            barFill = transform.Find("BarFill").GetComponent<Image>();
        }
        else
        {
            barFillL = transform.Find("BarFillLeft").GetComponent<Image>();
            barFillR = transform.Find("BarFillRight").GetComponent<Image>();
            barFillLReflex = transform.Find("BarFillLeftReflex").GetComponent<Image>();
            barFillRReflex = transform.Find("BarFillRightReflex").GetComponent<Image>();
            barFillLReflex.gameObject.SetActive(false);
            barFillRReflex.gameObject.SetActive(false);

        }
        lockedFill = transform.Find("BarFillLocked").GetComponent<Image>();

        barHeight = GetComponent<RectTransform>().sizeDelta.y;
    }
	
	void Update () 
	{
        if (filling)
        {
            fillTime += Time.deltaTime;

            // The instant setters put fillTime at 1, past timeToFill, so the next frame ends the
            // animation at once.
            if (fillTime > timeToFill)
            {
                fillTime = timeToFill;
                filling = false;
                fillTime = 0;

                //snap
                targetFillAmountScaledPlus = Mathf.Pow(0.5f + targetFillAmount / 2f, 2);
                targetFillAmountScaledMinus = Mathf.Pow(0.5f - targetFillAmount / 2f, 2);

                // For power 60 the target is 0.6, which gives 0.64 on the chosen side and 0.04 on
                // the other; power 0 gives 0.25 on both sides and power 100 gives 1 and 0, so the
                // clamps act only outside 0 to 100.
                if (targetFillAmountScaledPlus > 1f)
                {
                    targetFillAmountScaledPlus = 1f;
                }
                if (targetFillAmountScaledMinus > 1f)
                {
                    targetFillAmountScaledMinus = 1f;
                }

                // The side named by isLeft gets the larger value, so the bar grows toward the
                // chosen side and shrinks on the other.
                if (isGoalkeeper)
                {
                    if (isLeft)
                    {
                        currentFillAmountL = targetFillAmountScaledPlus;
                        currentFillAmountR = targetFillAmountScaledMinus;
                    }
                    else
                    {
                        currentFillAmountR = targetFillAmountScaledPlus;
                        currentFillAmountL = targetFillAmountScaledMinus;
                    }
                }
                else
                {
                    currentFillAmount = targetFillAmount;
                }
            }

            if (isGoalkeeper)
            {
                targetFillAmountScaledPlus = Mathf.Pow(0.5f + targetFillAmount / 2f, 2);
                targetFillAmountScaledMinus = Mathf.Pow(0.5f - targetFillAmount / 2f, 2);

                if (targetFillAmountScaledPlus > 1f)
                {
                    targetFillAmountScaledPlus = 1f;
                }
                if (targetFillAmountScaledMinus > 1f)
                {
                    targetFillAmountScaledMinus = 1f;
                }

                if (isLeft)
                {
                    // Lerp runs from the settled value with a squared time factor; after a snap
                    // fillTime is 0, so this frame draws exactly the new settled value.
                    barFillL.fillAmount = Mathf.Lerp(currentFillAmountL, targetFillAmountScaledPlus, Mathf.Pow(fillTime / timeToFill, 2f));
                    barFillR.fillAmount = Mathf.Lerp(currentFillAmountR, targetFillAmountScaledMinus, Mathf.Pow(fillTime / timeToFill, 2f));
                }
                else
                {
                    barFillR.fillAmount = Mathf.Lerp(currentFillAmountR, targetFillAmountScaledPlus, Mathf.Pow(fillTime / timeToFill, 2f));
                    barFillL.fillAmount = Mathf.Lerp(currentFillAmountL, targetFillAmountScaledMinus, Mathf.Pow(fillTime / timeToFill, 2f));
                }
            }
            else
            {
                barFill.fillAmount = Mathf.Lerp(currentFillAmount, targetFillAmount, Mathf.Pow(fillTime / timeToFill, 2f));
            }
        }
		
	}

    public void SetShootingAttr(float attribute)
    {
        shootingAttr = attribute;
        // An attribute of 70 gives a locked fill of 0.3, the share above the attribute.
        float lockedFillValue = (100f - shootingAttr) / 100f;
        lockedFill.fillAmount =lockedFillValue;
        transform.Find("ShootingAttrBox/ShootingAttrVal").GetComponent<Text>().text = Mathf.Round(shootingAttr).ToString();
    }

    public void SetPowerBarShootAttrColour(Color colour)
    {
        transform.Find("ShootingAttrBox").Find("ShootingTopText").GetComponent<Text>().text= Translation.GetText("attr-shooting");
        transform.Find("ShootingAttrBox").GetComponent<UnityEngine.SpriteRenderer>().color = colour;

    }

    public void SetGoalkeepingAttr(float attribute)
    {

        gkAttr = attribute;
        float lockedFillValue = (100f - gkAttr) / 100f;
        lockedFill.fillAmount = lockedFillValue;

        RectTransform gkAttrRect = transform.Find("KeeperAttrBox").GetComponent<RectTransform>();
        transform.Find("KeeperAttrBox/KeeperAttrVal").GetComponent<Text>().text = Mathf.Round(gkAttr).ToString();
    }

    public void SetPowerBarGoalkeeperAttrColour(Color colour)
    {
        transform.Find("KeeperAttrBox/KeeperTopText").GetComponent<Text>().text = Translation.GetText("attr-shooting");
        transform.Find("KeeperAttrBox").GetComponent<UnityEngine.SpriteRenderer>().color = colour;

    }

    /// <summary>
    /// Power is on a 0 to 100 scale; each call starts a fresh fill from the last settled value.
    /// </summary>
    public void SetPower(float power, bool instant=false)
    {
        filling = true;
        if (instant)
        {
            fillTime = 1f;
        }
        else
        {
            fillTime = 0f;
        }
        targetFillAmount = power / 100.0f;
    }

    public void SetGKPower(float power, bool left,bool instant = false)
    {
        filling = true;
        if (instant)
        {
            fillTime = 1f;
        }
        else
        {
            fillTime = 0f;
        }

        isLeft = left;
        targetFillAmount = power / 100.0f;

		// The colour switches at once, not with the animation.
		if(targetFillAmount>0.9f)
		{
			if(!reflexesUsed)
			{
				barFillL.color = thresholdGKBarColour;
				barFillR.color = thresholdGKBarColour;
			}
			else
			{
				barFillL.color = normalGKBarColour;
				barFillR.color = normalGKBarColour;
			}
		}
		else
		{
			barFillL.color = normalGKBarColour;
			barFillR.color = normalGKBarColour;
		}

    }

    /// <summary>
    /// reflexAmount goes straight into fillAmount, so it is on a 0 to 1 scale, unlike the 0 to 100
    /// power values.
    /// </summary>
    public void SetGKReflexVisual(float reflexAmount)
    {
        barFillLReflex.gameObject.SetActive(true);
        barFillRReflex.gameObject.SetActive(true);

        barFillLReflex.fillAmount = reflexAmount;
        barFillRReflex.fillAmount = reflexAmount;
        reflexesUsed = true;
    }

    public void ResetBar()
    {
        shootingAttr = 0f;
        currentFillAmount = 0f;
        currentFillAmountL = 0.5f;
        currentFillAmountR = 0.5f;
        fillTime = 0f;

        if (isGoalkeeper)
        {
            // 0.5 squared is 0.25, the value the goalkeeper mapping gives for zero power, so both
            // halves show an even split.
            float fillAmount = Mathf.Pow(0.5f, 2);

            if (fillAmount > 1f)
            {
                fillAmount = 1f;
            }

            barFillL.fillAmount = fillAmount;
            barFillR.fillAmount = fillAmount;
            barFillL.color = normalGKBarColour;
            barFillR.color = normalGKBarColour;
            barFillLReflex.gameObject.SetActive(false);
            barFillRReflex.gameObject.SetActive(false);
            reflexesUsed = false;
        }
        else
        {
            barFill.fillAmount = 0f;
        }
    }

	/// <summary>
	/// Does nothing when there is no CanvasGroup; the default of 1 makes the bar fully opaque.
	/// </summary>
	public void SetVisibility(float visibility = 1f)
	{
		CanvasGroup group = transform.GetComponent<CanvasGroup>();
		if(group!=null)
			group.alpha = visibility;
	}
}
