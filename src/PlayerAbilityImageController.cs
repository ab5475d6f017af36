/*
 * Looks up ability-related sprites from inspector-filled arrays and puts them on a target that has
 * an Image or a SpriteRenderer. Ability icons go through a fixed ID-to-index switch, while stat,
 * custom stat and attribute icons use one-based type numbers directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerAbilityImageController : MonoBehaviour {

	public Sprite[] abilityImages;
	public Sprite[] abilityStatImages;
	public Sprite[] abilityCustomStatImages;
	public Sprite[] abilityAttributeImages;

	public void LoadAbilityImage(int type, Transform target)
	{
		// Any type not listed in the switch keeps index 0 and shows the first sprite.
		int textureIndex = 0;

		// Indexes run up to 47, so abilityImages needs at least 48 entries to cover every listed
		// type.
		switch(type)
		{
			//Grit
			case 16: textureIndex = 0; break;
			case 2: textureIndex = 1; break;
			case 21: textureIndex = 2; break;
			case 39: textureIndex = 33; break;
			case 40: textureIndex = 34; break;
			case 41: textureIndex = 35; break;
			//Stamina
			case 13: textureIndex = 3; break;
			case 7: textureIndex = 4; break;
			case 0: textureIndex = 5; break;
			case 15: textureIndex = 6; break;
			case 8: textureIndex = 7; break;
			case 12: textureIndex = 8; break;
			case 3: textureIndex = 9; break;
			case 9: textureIndex = 10; break;
			case 11: textureIndex = 11; break;
			case 22: textureIndex = 12; break;
			case 10: textureIndex = 13; break;
			case 23: textureIndex = 14; break;
			case 17: textureIndex = 15; break;
			case 27: textureIndex = 16; break;
			case 28: textureIndex = 17; break;
			case 42: textureIndex = 42; break;
			case 43: textureIndex = 43; break;
			case 44: textureIndex = 44; break;
			case 45: textureIndex = 45; break;
			case 46: textureIndex = 46; break;
			case 47: textureIndex = 47; break;

			//Pacifism
			case 26: textureIndex = 18; break;
			case 18: textureIndex = 19; break;
			case 29: textureIndex = 20; break;
			case 24: textureIndex = 21; break;
			case 6: textureIndex = 22; break;
			case 5: textureIndex = 23; break;
			case 33: textureIndex = 39; break;
			case 34: textureIndex = 40; break;
			case 35: textureIndex = 41; break;
			case 36: textureIndex = 36; break;
			case 37: textureIndex = 37; break;
			case 38: textureIndex = 38; break;

			case 1: textureIndex = 24; break;
			case 14: textureIndex = 25; break;
			case 19: textureIndex = 26; break;
			case 4: textureIndex = 27; break;
			case 25: textureIndex = 28; break;
			case 30: textureIndex = 29; break;
			case 20: textureIndex = 30; break;
			case 31: textureIndex = 31;break;
			case 32: textureIndex = 32;break;
		}

		// A UI Image takes priority; otherwise a SpriteRenderer must be present or the assignment
		// throws.
		if (target.GetComponent<Image> () != null) {
			target.GetComponent<Image> ().sprite = abilityImages [textureIndex];
		} else {
			target.GetComponent<SpriteRenderer> ().sprite = abilityImages [textureIndex];
		}
	}

	public void LoadAbilityStatImage(int type, Transform target)
	{
		// One-based: type 1 maps to element 0, and type 0 or below would index out of range.
		int textureIndex = type - 1;

		target.GetComponent<SpriteRenderer>().sprite = abilityStatImages[textureIndex];
	}

	public void LoadAbilityCustomStatImage(int type, Transform target)
	{
		// Same one-based mapping as LoadAbilityStatImage, applied to the custom stat sprites.
		int textureIndex = type - 1;

		target.GetComponent<SpriteRenderer>().sprite = abilityCustomStatImages[textureIndex];
	}

	public void LoadAbilityAttributeImage(int type, Transform target)
	{
		// Same one-based mapping, applied to the attribute sprites.
		int textureIndex = type - 1;

		target.GetComponent<SpriteRenderer>().sprite = abilityAttributeImages[textureIndex];
	}
}
