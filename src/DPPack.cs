/*
 * Serializable pair of a data pack's numeric ID and its name.
 */
using UnityEngine;
[System.Serializable]
public class DPPack 
{
	public int dataPackID;
	public string dataPackName;
}
