/*
 * Rescales a quaternion to unit length, or returns the identity rotation when its length is out of
 * range.
 */
using UnityEngine;

public class cQuat {

	public cQuat () {
	}

	// prevent quaternions from becoming zero..
	//-------------------------------------------------------
	// 	Normalize
	//-------------------------------------------------------

	public static Quaternion Normalize(Quaternion q)
	{
		float magnitude = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);

		// q is a struct copy, so only the returned value carries the result. A length of 2 halves
		// each component, and a length of 10 or more gives the identity.
		if (magnitude > Mathf.Epsilon && magnitude < 10.0f) {
			q.x /= magnitude;
			q.y /= magnitude;
			q.z /= magnitude;
			q.w /= magnitude;
		} else {
			q.Set (0.0f, 0.0f, 0.0f, 1.0f);
		}


		return q;
	}
	
}
