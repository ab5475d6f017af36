/*
 * Two empty MonoBehaviours; SeMatchRunnerArena holds an SeMatchArena instance and an update method
 * that takes a time value.
 */
using UnityEngine;
using UnityEngine.SceneManagement ;


public class SeMatchArena : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
}
	public class SeMatchRunnerArena : MonoBehaviour {
  private SeMatchArena match = new SeMatchArena();

  public void update( float time ) {

  }

}
