using UnityEngine;

/// <summary>
/// Holds up to 200 sprites in a fixed array; numSprites is not tied to the array length.
/// </summary>
public class PlayerSprites : MonoBehaviour {
	public int numSprites;
	public Sprite[] sprites = new Sprite[200];

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
