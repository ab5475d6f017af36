/*
 * Provides a MonoBehaviour whose Start callback runs once and performs no work.
 */
using UnityEngine;
using Facebook.Unity;
using UnityEngine.Purchasing;


public class Startup : MonoBehaviour
{    
    void Start() 
	{
	}
}
