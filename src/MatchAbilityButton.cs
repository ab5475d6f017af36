/*
 * Routes presses on a match ability button, and on its child button named 3DCollider, to
 * AbilityIconClicked on the AbilityButtonController found under AbilityButtons. Clicked offers the
 * same route for direct calls.
 */
using UnityEngine;
using UnityEngine.UI;

//button to handle ability activations during a match
public class MatchAbilityButton : MonoBehaviour
{
    PitchActionsHandler pitchActionsHandler;
    PitchInputHandler pitchInputHandler;

    //called first
    void Start () {
		pitchActionsHandler = GameObject.Find("MatchActions").GetComponent<PitchActionsHandler>();
		pitchInputHandler = GameObject.Find("PitchInput").GetComponent<PitchInputHandler>();
		// The controller is looked up by name on every click rather than cached.
		gameObject.GetComponent<Button>().onClick.AddListener(() =>{
			GameObject.Find("AbilityButtons").GetComponent<AbilityButtonController>().AbilityIconClicked();
		});
        transform.Find("3DCollider").GetComponent<Button>().onClick.AddListener(() =>{
			GameObject.Find("AbilityButtons").GetComponent<AbilityButtonController>().AbilityIconClicked();
		});
    }

	//button clicked
	public void Clicked()
	{
		GameObject.Find("AbilityButtons").GetComponent<AbilityButtonController>().AbilityIconClicked();
	}
}
