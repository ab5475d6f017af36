using UnityEngine;

/// <summary>
/// Empty component whose Start and Update do nothing.
/// </summary>
public class SVNTest : MonoBehaviour
{

    public SVNTest(){}

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
