using UnityEngine;

/// <summary>
/// Holds one DataPackData in its inspector-visible field. It has no behaviour of its own.
/// </summary>
public class DataPackEditorPanelController : MonoBehaviour 
{
	public DataPackData dpd;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
