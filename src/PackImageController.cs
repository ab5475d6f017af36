using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a pack, credit bundle or cash bundle picture from Resources on this object's Image, or on
/// its SpriteRenderer when it has no Image.
/// </summary>
public class PackImageController : MonoBehaviour {

	/// <summary>Pack pictures are "Pack" + pack level, e.g. Pack5 for the first shop pack.</summary>
	public void LoadPackImage (int packLevel) {
		SetSprite(Resources.Load<Sprite>("Pack" + packLevel));
	}

	/// <summary>A special offer's pack rarity starts at 1, and rarity + 4 is its pack level.</summary>
	public void LoadPackImageSpecialOffer (int packRarity) {
		LoadPackImage(packRarity + 4);
	}

	/// <summary>Credit bundles 1 to 6, from the fistful to the mountain.</summary>
	public void LoadCoinImage (int coinLevel) {
		SetSprite(Resources.Load<Sprite>("Coins" + coinLevel));
	}

	/// <summary>Cash bundles 1 to 3.</summary>
	public void LoadCashImage (int cashLevel) {
		SetSprite(Resources.Load<Sprite>("Cash" + cashLevel));
	}

	void SetSprite (Sprite sprite) {
		if (GetComponent<Image>() == null) {
			GetComponent<SpriteRenderer>().sprite = sprite;
		} else {
			GetComponent<Image>().sprite = sprite;
		}
	}
}
