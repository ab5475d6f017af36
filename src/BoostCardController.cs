/*
 * Plain data holder for a boost card: its ID, owning player ID and name.
 */
using UnityEngine;
public class BoostCardController : MonoBehaviour {
	public int cardID;
	public int playerID;
	public string cardName = string.Empty;
}
