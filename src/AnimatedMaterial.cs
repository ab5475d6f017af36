/*
 * Checks each frame for a MenuGlobals object and, once it exists, puts its AnimatedBackground
 * shimmer material on this sprite.
 */
using UnityEngine;

public class AnimatedMaterial : MonoBehaviour {

    private bool materialSet = false;
    private GameObject menuGlobals;
	
	// Update is called once per frame
	void Update () {
        if(!materialSet) {
            menuGlobals = GameObject.Find("MenuGlobals");
            if(menuGlobals != null) {
                GetComponent<SpriteRenderer>().material = menuGlobals.GetComponent<AnimatedBackground>().GetShimmerMaterial();
                // Set once found, so later frames skip the Find.
                materialSet = true;
            }
        }
	}
}
