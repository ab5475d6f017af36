/*
 * Places a challenge sprite, picked from challengeImages by a one-based index, on the
 * SpriteRenderer or, when present, the UI Image.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChallengeImageController : MonoBehaviour {
	public Sprite[] challengeImages;

	public void LoadChallengeImage(int index){

		// Index 1 selects element 0, so valid input runs from 1 to the array length; 0 would index
		// -1 and throw.
		var id = index - 1;
		if (GetComponent<Image> () == null){
			GetComponent<SpriteRenderer> ().sprite = challengeImages[id];
		}else{
			GetComponent<Image> ().sprite = challengeImages [id];
		}
	}
}
