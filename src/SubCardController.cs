using UnityEngine;

/// <summary>
/// Placeholder component with empty lifecycle methods.
/// </summary>
public class SubCardController : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
