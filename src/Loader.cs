using UnityEngine;

public class Loader : MonoBehaviour {

    public GameObject gameControl;
    // Use this for initialization
    void Start () {
        // If there is no instance of this class already running
        if(GameControl.instance == null){
            // load the GameControl prefab
            Instantiate(gameControl);
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
