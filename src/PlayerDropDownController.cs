/*
 * Manages one shared set of option panels that drop down under a tapped player card on the squad
 * screen. ShowHideDropDown is the entry point. On its first use it creates every panel inactive
 * under SquadScreen, plus a click-catching overlay inside the scroll content. Each show picks a
 * panel from the card type and upgrade availability, reparents it into the card's Tactic-Opt-Box
 * and rebinds its buttons. HideDropDown moves it back under SquadScreen. The button actions read
 * playerData and lastPlayerID when clicked, so they act on the card most recently opened.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Assertions;
using BRITEVEX.Player.PlayerFunctions;

public class PlayerDropDownController : MonoBehaviour
{
    public GameObject dropDownSquadInfoPrefab;
    public GameObject dropDownSquadUpgradePrefab;
    public GameObject dropDownTacticsInfoPrefab;
    public GameObject dropDownTacticsUpgradePrefab;
    public GameObject dropDownPlayerRequestInfoPrefab;

    

    public GameObject overlay;

    private GameObject dropDownSquadInfo;
    private GameObject dropDownSquadUpgrade;
    private GameObject dropDownTacticsInfo;
    private GameObject dropDownTacticsUpgrade;

    private GameObject dropDownOpts;
    private GameObject dropDownOptsOverlay;
    private GameObject dropDownOptsPlayerRequestInfo;

    private bool runOnceOnly = false;
    private GameObject parentContainer;
    private Transform overlayContainer;
    /// <summary>
    /// Records the card most recently passed to ShowHideDropDown. This tells a repeat tap from a
    /// switch to another card, and the Use button sends it to tacticsSwapPlayer.
    /// </summary>
    private int lastPlayerID;
    private PlayerData playerData;
    private PlayerCardType cardType;

    private bool showDropDownOpts = false;

    /// <summary>
    /// Acts as a toggle. Tapping the open card closes the panel, tapping another card while a panel
    /// is open moves it there, and tapping with nothing open opens it. It returns the current
    /// panel, which after a close is the now-inactive panel.
    /// </summary>
    public GameObject ShowHideDropDown(GameObject player)
    {
        if (!runOnceOnly)
        {
            createInstances();
            runOnceOnly = true;
        }

        int playerID = player.GetComponent<PlayerCard>().PlayerData.playerDataID;

        if (showDropDownOpts)
        {
            HideDropDown();
            if (playerID != lastPlayerID)
            {
                ShowDropDown(player);
            }
        }
        else
        {
            ShowDropDown(player);
        }
        // Stored after ShowDropDown, so the button handlers bound there see this card's ID by the
        // time they are clicked.
        lastPlayerID = playerID;
        return dropDownOpts;
    }

    private void createInstances()
    {
        
        parentContainer = GameObject.Find("SquadScreen");
        dropDownSquadInfo = Instantiate(dropDownSquadInfoPrefab, parentContainer.transform, false);
        dropDownSquadInfo.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        dropDownSquadInfo.SetActive(false);

        dropDownSquadUpgrade = Instantiate(dropDownSquadUpgradePrefab, parentContainer.transform, false);
        dropDownSquadUpgrade.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        dropDownSquadUpgrade.SetActive(false);

        dropDownOptsPlayerRequestInfo = Instantiate(dropDownPlayerRequestInfoPrefab, parentContainer.transform, false);
        dropDownOptsPlayerRequestInfo.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        dropDownOptsPlayerRequestInfo.SetActive(false);  

        dropDownTacticsInfo = Instantiate(dropDownTacticsInfoPrefab, parentContainer.transform, false);
        dropDownTacticsInfo.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        dropDownTacticsInfo.SetActive(false);

        dropDownTacticsUpgrade = Instantiate(dropDownTacticsUpgradePrefab, parentContainer.transform, false);
        dropDownTacticsUpgrade.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        dropDownTacticsUpgrade.SetActive(false);

        // The overlay goes into the scroll content rather than SquadScreen, and clicking it closes
        // the open panel.
        overlayContainer = parentContainer.transform.Find("ScrollView").Find("Viewport").Find("Content");
        dropDownOptsOverlay = Instantiate(overlay, overlayContainer, false);
        dropDownOptsOverlay.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        dropDownOptsOverlay.GetComponent<Button>().onClick.AddListener(HideDropDown);
        dropDownOptsOverlay.SetActive(false);
    }

    private void ShowDropDown(GameObject player)
    {

        if (dropDownOptsOverlay != null)
        {
            dropDownOptsOverlay.SetActive(true);
        }

        cardType = player.GetComponent<PlayerCard>().cardType;
        playerData = player.GetComponent<PlayerCard>().PlayerData;

        // Donation requests never get the upgrade panel. For other cards,
        // PlayerFunctions.IsUpgradeAvailable decides between the upgrade and info variants.
        if (cardType!=PlayerCardType.DonationRequest && PlayerFunctions.IsUpgradeAvailable(playerData.level, playerData.rating, playerData.levelProgress, playerData.retired))
        {
            if (cardType== PlayerCardType.SquadPlayer)
            {
                dropDownOpts = dropDownSquadUpgrade;
            }
            else
            {
                dropDownOpts = dropDownTacticsUpgrade;
            }
            int cost = PlayerFunctions.GetLevelUpgradeCost(playerData.level, playerData.rating);
            dropDownOpts.transform.Find("CardTemplateInfoButton").Find("Text").GetComponentInChildren<Text>().text = Translation.GetText("string-upgrade");
            dropDownOpts.transform.Find("CardTemplateInfoButton").Find("Text (1)").GetComponentInChildren<Text>().text = cost.ToString();

            GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
            // The cost is shown in red when the club's cash is below it, and in white otherwise.
            // Both branches set the colour because the panel objects are reused between cards.
            if (gm.gameData.clubData.cash < cost)
            {

                dropDownOpts.transform.Find("CardTemplateInfoButton").Find("Text (1)").GetComponent<Text>().color = new Color(1f, 0f, 0f, 1f);
            }
            else
            {
                dropDownOpts.transform.Find("CardTemplateInfoButton").Find("Text (1)").GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
            }
        }
        else
        {
            if (cardType== PlayerCardType.SquadPlayer)
            {
                dropDownOpts = dropDownSquadInfo;
            }
            else if (cardType==PlayerCardType.DonationRequest)
            {
                dropDownOpts = dropDownOptsPlayerRequestInfo;
            }            
            else // tactics square
            {
                dropDownOpts = dropDownTacticsInfo;
            }
            dropDownOpts.transform.Find("CardTemplateInfoButton").GetComponentInChildren<Text>().text = Translation.GetText("string-info");
        }

        RectTransform b1 = (RectTransform)player.transform.Find("Tactic-Opt-Box");
        RectTransform dd = (RectTransform)dropDownOpts.transform;

        // The panel is reparented into the card's option box and stretched to that box's width,
        // while its own height is kept.
        dropDownOpts.transform.SetParent(b1, false);
        dd.anchoredPosition = new Vector2(0f, 0f);
        dd.sizeDelta = new Vector2(b1.rect.width, dd.rect.height);

        showDropDownOpts = true;


        dropDownOpts.SetActive(true);
        // Listeners are cleared before rebinding, so showing the shared panel repeatedly does not
        // stack handlers.
        SetupDropDownOnClick(dropDownOpts);

        if (cardType==PlayerCardType.DonationRequest)
        {
            SetupDropDownRequestOnClick(dropDownOpts, player.GetComponent<PlayerCard>());
        }
        else if (cardType == PlayerCardType.SquadPlayer)
        {
            dropDownOpts.transform.Find("CardTemplateUseButton").GetComponentInChildren<Text>().text = Translation.GetText("string-use");
        }
    }


    public void HideDropDown()
    {
        if (dropDownOptsOverlay != null)
        {
            dropDownOptsOverlay.SetActive(false);
        }

        if (showDropDownOpts)
        {
            dropDownOpts.SetActive(false);
            // Returning the panel to SquadScreen frees it for the next card that is tapped.
            dropDownOpts.transform.SetParent(parentContainer.transform, false);
            dropDownOpts.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            showDropDownOpts = false;
        }
    }

    private void SetupDropDownRequestOnClick(GameObject dropDownOpts, PlayerCard playerCard)
    {
        if (dropDownOpts.transform.Find("CardTemplateRequestButton"))
        {
            dropDownOpts.transform.Find("CardTemplateRequestButton").GetComponent<Button>().onClick.RemoveAllListeners();
            // This lambda captures the card passed in, unlike the Info and Use handlers, which
            // read the playerData field when clicked.
            dropDownOpts.transform.Find("CardTemplateRequestButton").GetComponent<Button>().onClick.AddListener(() =>{
                HideDropDown();
                Clan clan = GameObject.Find("Clan").GetComponent<Clan>();
                clan.sendPlayerRequestMessage(playerCard.PlayerData.playerDataID.ToString());
            });
        }
    }

    private void SetupDropDownOnClick(GameObject dropDownOpts)
    {
        if (dropDownOpts.transform.Find("CardTemplateInfoButton"))
        {
            dropDownOpts.transform.Find("CardTemplateInfoButton").GetComponent<Button>().onClick.RemoveAllListeners();
            dropDownOpts.transform.Find("CardTemplateInfoButton").GetComponent<Button>().onClick.AddListener(()=> {
                ModalController.Instance().showPlayerModal(playerData, PlayerModalType.SquadPlayer);
                HideDropDown();
            });
        }

        if (dropDownOpts.transform.Find("CardTemplateUseButton"))
        {
            dropDownOpts.transform.Find("CardTemplateUseButton").GetComponent<Button>().onClick.RemoveAllListeners();
            dropDownOpts.transform.Find("CardTemplateUseButton").GetComponent<Button>().onClick.AddListener(()=> {
                // Swaps the shown player into the tactics, then closes the panel and resets the
                // screen scroller positions.
                GameObject.Find("GameManager").GetComponent<Tactics>().tacticsSwapPlayer(playerData, lastPlayerID);
                HideDropDown();

                ScreenController screen = GameObject.Find("ScreenScroller").transform.GetComponent<ScreenController>();
                screen.ResetScreenPositons();
            });
        }
    }
}
