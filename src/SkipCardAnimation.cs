using UnityEngine;

/// <summary>
/// Records whether the opening animation is playing and plays the sparkle effects, plus the
/// new-card effects when newCard is set, once it finishes.
/// </summary>
public class SkipCardAnimation : MonoBehaviour {
	
	public bool playingAnimation;
	public bool newCard;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void DoneAnimatingOpening(){
        playingAnimation = false;
		//Play lightweight fireflies particle system
		var sparkle = transform.Find("ParticlesFireflies").GetComponent<ParticleSystem>();
		sparkle.Play ();

		if(newCard){
			transform.Find("ParticlesNewCard2").GetComponent<ParticleSystem>().Play ();
			transform.Find("ParticlesNewCard3").GetComponent<ParticleSystem>().Play ();
		}
    }

    public void StartAnimatingOpening(){
        playingAnimation = true;
    }
}
