/*
 * Sets this Image's sprite from a 1-based type, so type 1 picks powerCardImages[0].
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerCardImageController : MonoBehaviour

{
    public Sprite[] powerCardImages;

    public void LoadCardTypeImage(int Type)
    {
        int cardImageIDAdjusted = Type - 1;
        GetComponent<Image>().sprite = powerCardImages[cardImageIDAdjusted];
    }

}
