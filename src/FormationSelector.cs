using UnityEngine;
using UnityEngine.UI;

public class FormationSelector : MonoBehaviour 
{
	public int formationID;

	// Use this for initialization
	void Start () 
	{
		Tactics tactics = GameObject.Find("GameManager").GetComponent<Tactics>();
		GetComponent<Toggle>().onValueChanged.AddListener(
			// Function that will be invoked when toggle is changed.
			delegate(bool value) 
			{
				// Only switching the toggle on changes formation; switching it off does nothing.
				if (value)
				{
					tactics.changeFormation(formationID);
				}
			}
		);
	}
}
