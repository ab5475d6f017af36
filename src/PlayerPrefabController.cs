using UnityEngine;

/// <summary>
/// Component on a player figure; show and hide currently change nothing.
/// </summary>
public class PlayerPrefabController : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	public void show (float importance)
	{
		
	}

	public void hide ()
	{
		
	}
}
