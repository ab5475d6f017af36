/*
 * Plain data holder for a player's positions, ratings, age, attribute string, vote lists and
 * attribute values, with no behaviour.
 */
using System.Collections.Generic;

public class AttrPlayerStruct
{
    public int pos;
    public int prefpos;
    public int desc;
    public int rating;
    public int potential;
    public int age;
    public bool usevotes;
    public string attrsstr;
    public int numvotes;
    public List<int[]> orderAttrVotes;
    public double[] allattributes;
}
