/*
 * Plain data holder: row and column counts plus a fixed seven-element array of v2d positions.
 */
using UnityEngine;

public class cFormationData
{
    public int numrows;
    public int numcols;
    public v2d[] positions = new v2d[7];
}
