using UnityEngine;

public class DPERowPanelController : MonoBehaviour
{
    /// <summary>
    /// Holds the data pack shown in this row.
    /// </summary>
    public DataPackData dpc;
    
    // Use this for initialization
    private void Start ()
    {
		
    }
    
    // Update is called once per frame
    private void Update ()
    {
        
    }
}
