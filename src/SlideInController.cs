using UnityEngine;

/// <summary>
/// This script is attached to the parent element of all elements that need to be animated from inside the pitch box i.e. the captain, formation title and the formation diagram
/// When the bool 'left' is set to true (the default), the elements will launch in sequence to the left when the animation begins. This is programmatically exacy the same but the direction editor has to be changed
/// NUMBER_OF_ELEMENTS determines how many of the elements to dictate when the animation is over
/// </summary>

public class SlideInController : MonoBehaviour {

	/// <summary>
	/// This must be at least the child count, or Start overruns the array.
	/// </summary>
	public int NUMBER_OF_ELEMENTS = 5;
    private SlideInElement[] elements;
    private int currentlyAnimating = 0;
    [Header("Should the elements go VIA the left hand side or right hand side?")]
    public bool left = true;

	void Start () 
	{
        elements = new SlideInElement[NUMBER_OF_ELEMENTS];
        // Children are stored in hierarchy order, which is also the order they slide in.
        for (int i = 0; i < transform.childCount; i++)
        {
            elements[i] = transform.GetChild(i).GetComponent<SlideInElement>();
        }
    }
	
	void Update () 
	{
	}

    public void StartSlidingAllElements()
    {
        StartNextAnimation();
    }

    public void StartNextAnimation()
    {
        // Once the count reaches NUMBER_OF_ELEMENTS, further calls do nothing and the sequence
        // does not restart.
        if (currentlyAnimating == NUMBER_OF_ELEMENTS)
        {
            return;
        }
        else
        {
            // The trigger is sent to the child at the current index, so each child needs an
            // Animator.
            Animator animator = transform.GetChild(currentlyAnimating).GetComponent<Animator>();

            if (left)
            {
                animator.SetTrigger("SlideLeft");
            }
            else
            {
                animator.SetTrigger("SlideRight");
            }

            currentlyAnimating++;
        }
    }
}
