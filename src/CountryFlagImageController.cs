using UnityEngine;
using UnityEngine.UI;

public class CountryFlagImageController : MonoBehaviour {

 	public Sprite[] flagImages;

  	public void LoadFlagImage(string type,Transform target) {

 		// Matches by sprite name and stops at the first hit. If no name matches, the target keeps
 		// its current sprite.
 		for (int i=0;i < flagImages.Length;i++){

 			if (flagImages[i].name == type){
				target.GetComponent<SpriteRenderer>().sprite = flagImages[i];
				break;
			}
 		}			
    }
}
