/*
 * Shows one modal tooltip at a time, placed next to a button. CreateToolTip clones a template
 * child named TextToolTip into the caller's parent and leaves it inactive. ShowToolTip later
 * clones that object again under this controller, replacing any tooltip already shown, and
 * PositionToolTip places it. Update hides the shown tooltip on the next left mouse press and
 * stamps the time, and ShowToolTip ignores requests within 0.25 seconds of that hide, so the same
 * press cannot reopen it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Modal tooltip controller. Singleton so it only needs to be set up on one specific instance.
/// Hide - hides the currently shown tooltip.
/// </summary>
public class ModalToolTipController : MonoBehaviour
{
    GameObject currentToolTip;
    /// <summary>
    /// Time.time of the last click-triggered hide; it starts at 0, so shows in the first 0.25
    /// seconds of play are ignored.
    /// </summary>
    private float lastHide; 

    private bool isVisible = false;

    #region ToolTip Singleton
    static ModalToolTipController toolTip;

    void Awake()
    {
    }

    /// <summary>
    /// Searches the scene only while nothing is cached; logs an error and returns null when no
    /// active controller exists.
    /// </summary>
    public static ModalToolTipController Instance()
    {
        if (!toolTip)
        {
            toolTip = FindObjectOfType(typeof(ModalToolTipController)) as ModalToolTipController;
            if (!toolTip)
            {
                Debug.LogError("There needs to be one active ToolTip script on a GameObject in your scene.");
            }
        }

        return toolTip;
    }
    #endregion

    void Update()
    {
        if(isVisible)
        {
            if (Input.GetMouseButtonDown(0))
            {
                lastHide = Time.time;
                Hide();
            }
        }
    }

    public GameObject CreateToolTip(string text, Transform parent)
    {
        GameObject currentShownToolTip = Instantiate(transform.Find("TextToolTip").gameObject, parent, false);
        currentShownToolTip.SetActive(false);
        currentShownToolTip.name = "NewToolTip";
        currentShownToolTip.transform.Find("TTPanel").GetComponentInChildren<Text>().text = text;
        return currentShownToolTip;
    }

    /// <summary>
    /// Builds a text-less tooltip of the given width for callers to fill; Unity finishes destroying
    /// the Text child at the end of the frame.
    /// </summary>
    public GameObject CreateToolTip(Transform parent, int width)
    {
        GameObject currentShownToolTip = Instantiate(transform.Find("TextToolTip").gameObject, parent, false);
        currentShownToolTip.SetActive(false);
        currentShownToolTip.name = "NewToolTip";

        RectTransform backgroundRT = currentShownToolTip.GetComponent<RectTransform>();
        RectTransform buttonRT = currentShownToolTip.transform.Find("TTPanel").GetComponent<RectTransform>();
        backgroundRT.sizeDelta = new Vector2(width, backgroundRT.rect.height);
        buttonRT.sizeDelta = new Vector2(width, buttonRT.rect.height);

        Destroy(currentShownToolTip.transform.Find("TTPanel").GetComponentInChildren<Text>().gameObject);

        return currentShownToolTip;
    }

    public void ShowToolTip(GameObject toolTip, Transform buttonTrans)
    {
        bool toolTipBelow = true;
        ShowToolTip(toolTip, buttonTrans, toolTipBelow);
    }

    /// <summary>
    /// Shows the tool tip.
    /// </summary>
    /// <param name="toolTip">tool tip to show</param>
    /// <param name="buttonTrans">origin for showing tool tip</param>
    public void ShowToolTip(GameObject toolTip, Transform buttonTrans, bool below)
    {
        // Example: a hide at 10.0s and a show at 10.1s give 0.1, so the method returns; a show at
        // 10.3s proceeds.
        var pressDelay = Time.time - lastHide;

        if (pressDelay < 0.25f)
        {
            return;
        }

        if (currentToolTip)
        {
            Destroy(currentToolTip);
        }
        // The passed object is cloned and left as it is, so the caller can show it again later.
        currentToolTip = Instantiate(toolTip, transform, false);
        currentToolTip.gameObject.SetActive(true);
        currentToolTip.GetComponent<CanvasGroup>().alpha = 1;
        isVisible = true;

        PositionToolTip(buttonTrans, below);
    }

    /// <summary>
    /// Hide tool tip
    /// </summary>
    public void Hide()
    {
        Destroy(currentToolTip);
        isVisible = false;
    }

    private void PositionToolTip(Transform buttonTrans, bool below)
    {
        RectTransform buttonRT = buttonTrans.GetComponent<RectTransform>();
        float buttonHeight = buttonRT.rect.height;

        Vector3 buttonPos = buttonTrans.position;
        RectTransform backgroundRT = currentToolTip.GetComponent<RectTransform>();
        backgroundRT.position = buttonPos;

        // Height follows the button, while width keeps the value set at creation.
        backgroundRT.sizeDelta = new Vector2(backgroundRT.sizeDelta.x, buttonHeight);
        Debug.Log("lower left: offsetMin.x = " + backgroundRT.offsetMin.x + " offsetMin.y = " + backgroundRT.offsetMin.y);
        Debug.Log("upper right: offsetMax.x = " + backgroundRT.offsetMax.x + " offsetMax.y = " + backgroundRT.offsetMax.y);

        // GetComponentInParent checks this object first, so this is the controller's own
        // RectTransform; half its width is the allowed horizontal offset.
        RectTransform overlayRT = GetComponentInParent<RectTransform>();
        float screenWidth = overlayRT.rect.width * 0.5f;
        Debug.Log("overlayScreen screenWidth = " + screenWidth);

        // Example: screenWidth 400 and offsetMin.x -450 give 50, so the tooltip moves 50 right.
        float leftDifference = Mathf.Abs(backgroundRT.offsetMin.x) - screenWidth;
        if (leftDifference > 0)
        {
            Debug.Log("Taking " + leftDifference + " from the leftPos");
            backgroundRT.localPosition = new Vector3(backgroundRT.localPosition.x + leftDifference, backgroundRT.localPosition.y, backgroundRT.localPosition.z);
        }

        // Reads offsetMax after any left shift; offsetMax.x 430 against 400 moves the tooltip 30
        // left.
        float rightDifference = Mathf.Abs(backgroundRT.offsetMax.x) - screenWidth;
        if (rightDifference > 0)
        {
            Debug.Log("Taking " + rightDifference + " from the rightPos");
            backgroundRT.localPosition = new Vector3(backgroundRT.localPosition.x - rightDifference, backgroundRT.localPosition.y, backgroundRT.localPosition.z);
        }

        if (below)
        {
            RectTransform tooltipRT = backgroundRT.Find("TTPanel").GetComponent<RectTransform>();
            // Drops the panel by the button height plus a 3-unit gap.
            Vector2 newPosition = new Vector2(0, 0 - (buttonHeight + 3));
            tooltipRT.anchoredPosition = newPosition;
        }

        else // to top
        {
            RectTransform tooltipRT = backgroundRT.Find("TTPanel").GetComponent<RectTransform>();
            VerticalLayoutGroup tooltipLG = tooltipRT.GetComponent<VerticalLayoutGroup>();

            // Every child of TTPanel needs a LayoutElement. Example: padding 10+10, three children
            // with spacing 5 and preferred height 20 each give 20+10+60=90, so y becomes 93.
            float paddingHeightVal = tooltipLG.padding.top + tooltipLG.padding.bottom;
            paddingHeightVal += (tooltipRT.childCount - 1) * tooltipLG.spacing;

            foreach (Transform child in backgroundRT.Find("TTPanel"))
            {
                LayoutElement tooltipChildLE = child.GetComponent<LayoutElement>();
                paddingHeightVal += tooltipChildLE.preferredHeight;
            }

            Vector2 newPosition = new Vector2(0, paddingHeightVal + 3);
            tooltipRT.anchoredPosition = newPosition;
        }
    }
}
