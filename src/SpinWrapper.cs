/*
 * Spins its GameObject continuously at a rate independent of frame rate.
 */
#region Using Directives
using UnityEngine;
#endregion

public class SpinWrapper: MonoBehaviour
{
	void Update ()
    {
        // Scaling by deltaTime turns this into 25, 100 and 0 degrees per second about x, y and z.
        transform.Rotate(new Vector3(25,100,0)*Time.deltaTime);
    }
}
