using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The picture in a taunt bubble: LoadTaunt shows image taunt number tauntIndex (zero-based).
/// </summary>
public class TauntImageController : MonoBehaviour
{
    public Sprite[] tauntImages;

    /// <summary>
    /// tauntIndex must be a valid index into tauntImages. An Image component is used if present,
    /// otherwise a SpriteRenderer.
    /// </summary>
    public void LoadTaunt(int tauntIndex)
    {
        if (GetComponent<Image>() != null)
        {
            GetComponent<Image>().sprite = tauntImages[tauntIndex];
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = tauntImages[tauntIndex];
        }
    }
}
