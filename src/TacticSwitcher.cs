/*
 * Registers a click handler on this object's Button that calls Tactics.switchTacticViewer.
 */
using UnityEngine;
using UnityEngine.UI;

public class TacticSwitcher : MonoBehaviour
{
	void Start ()
	{
		GetComponent<Button> ().onClick.AddListener (delegate {Tactics.switchTacticViewer (); });

	}
}
