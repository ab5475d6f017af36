/*
 * Plain option bag of tuning floats, an offside flag, and a list of player numbers to ignore that
 * starts null.
 */
using System.Collections.Generic;
using UnityEngine;

public class cFormationOptions
{
    public float jiggleDist;
    public float pullScale;
    public float biasMod;
    public bool destOffside;
    public float maxTime;
    public float speed;
    public List<int> playersToIgnore;
}
