/*
 * Holds a card's ID, a float array and an attribute dictionary. clone copies only the first three
 * floats into a new array, so data needs at least three entries, and it shares the same attrs
 * dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class cTeamCard
{
    public int ID;
    public float[] data;
    public Dictionary<string, System.Object> attrs;

    public cTeamCard (int ID, float[] data, Dictionary<string, System.Object> attrs)
    {
        this.ID = ID;
        this.data = data;
        this.attrs = attrs;
    }

    public cTeamCard clone()
    {
        float[] data = new float[] { this.data[0], this.data[1], this.data[2] };
        return new cTeamCard(ID, data, attrs);
    }
}
