/*
 * Shows and hides a player card's options dropdown, which starts hidden. If a
 * CardTemplateInfoButton child exists, Start wires it to open the player modal with the parent
 * PlayerCard's data and then toggle the dropdown closed.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerCardDropDown : MonoBehaviour
{
    private bool showDropDownOpts;

    // Use this for initialization
    void Start()
    {
        showDropDownOpts = false;
        gameObject.SetActive(false);

        if (transform.Find("CardTemplateInfoButton"))
        {
            PlayerCard parentScript = transform.parent.gameObject.GetComponent<PlayerCard>();
            transform.Find("CardTemplateInfoButton").GetComponent<Button>().onClick.AddListener(() => {
                ModalController.Instance ().showPlayerModal (parentScript.PlayerData, PlayerModalType.SquadPlayer);
                toggle ();
            });
        }
    }

    /// <summary>
    /// showDropDownOpts and the active state are flipped together, so they stay in step.
    /// </summary>
    public void toggle()
    {
        if (showDropDownOpts)
        {
            showDropDownOpts = false;
            gameObject.SetActive(false);
        }
        else
        {
            showDropDownOpts = true;
            gameObject.SetActive(true);
        }
    }
}
