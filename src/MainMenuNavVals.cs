/*
 * Component exposing one public integer field, val, editable in the Unity Inspector.
 */
using UnityEngine;

public class MainMenuNavVals : MonoBehaviour {
	public int val;
}
