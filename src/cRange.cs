/*
 * Stores a min and max float pair; the constructor does not check their order.
 */
using UnityEngine;

public class cRange
{
    public float min;
    public float max;

    public cRange(float min, float max)
    {
        this.min = min;
        this.max = max;
    }
}
