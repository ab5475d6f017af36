/*
 * A mutable two-component float vector whose x and y default to zero.
 */
using UnityEngine;

public class v2d
{
    public float x;
    public float y;

    public v2d(float x = 0, float y = 0)
    {
        this.x = x;
        this.y = y;
    }
}
