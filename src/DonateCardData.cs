/*
 * Holds a single public canDonate flag on a GameObject.
 */
using UnityEngine;

public class DonateCardData : MonoBehaviour
{
	public bool canDonate;

	public DonateCardData ()
	{}
}
