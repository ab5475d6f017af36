/*
 * Sets a target's sprite to clanBadges[badgeId], on its UI Image when one exists, otherwise on its
 * SpriteRenderer.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClanImageController : MonoBehaviour {
 	public Sprite[] clanBadges;

  	public void LoadClanBadge(int badgeId,Transform target) {
  		if (target.GetComponent<Image>() == null) {
  			target.GetComponent<SpriteRenderer>().sprite = clanBadges[badgeId];			
  		} else {
  			target.GetComponent<Image>().sprite = clanBadges[badgeId];
  		}
    }
}
