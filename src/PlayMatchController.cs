using UnityEngine;

/// <summary>
/// Match start screen component; Start currently does nothing.
/// </summary>
public class PlayMatchController : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{

	}
}
