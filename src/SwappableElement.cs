using UnityEngine;

/// <summary>
/// Marks a hitbox with the lineup slot it stands for; slot 0 is handled apart from the rest by the
/// swap scripts.
/// </summary>
public class SwappableElement : MonoBehaviour
{
    GameManager gm;
    SwappableController swapController;
    public int slotID;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }
}
