using UnityEngine;

/// <summary>
/// On the arenas modal: holds the arena shown (set by ModalController.DrawArenaModalContent) and
/// turns a horizontal swipe into the previous or next arena, like the arrow buttons.
/// </summary>
public class ArenaModalSwiper : MonoBehaviour
{
    public int ArenaLevel;
    // Horizontal distance, in pixels, a touch must travel to count as a swipe.
    public float minSwipeDistance = 100f;

    private Vector3 touchStart;
    private bool touching = false;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            touchStart = Input.mousePosition;
            touching = true;
        }
        else if (touching && Input.GetMouseButtonUp(0))
        {
            touching = false;
            float distance = Input.mousePosition.x - touchStart.x;
            if (Mathf.Abs(distance) >= minSwipeDistance)
            {
                // Swiping left shows the next arena, swiping right the previous one.
                int step = distance < 0 ? 1 : -1;
                ModalController.Instance().DrawArenaModalContent(gameObject, ArenaLevel + step);
            }
        }
    }
}
