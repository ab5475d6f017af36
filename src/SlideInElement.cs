using UnityEngine;

/// <summary>
/// This script is attached to an element that is the first child in a column to be animated from inside the pitch box i.e. the captain, formation title and the formation diagram
/// </summary>

public class SlideInElement : MonoBehaviour {

    void Start () 
	{
        
    }

    void Update () 
	{
       
    }

    /// <summary>
    /// Asks the parent controller to start the next sibling's slide, chaining the sequence one
    /// element after another.
    /// </summary>
    public void StartSlideIn()
    {
        transform.parent.GetComponent<SlideInController>().StartNextAnimation();
    }
}
