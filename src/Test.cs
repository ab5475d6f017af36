/*
 * An empty behaviour whose Start and Update hooks run but do nothing.
 */
using UnityEngine;

public class Test : MonoBehaviour {

	void Start ()
	{
		
	}

	void Update ()
	{
		
	}
}
