/*
 * Gives the LineRenderer its own copy of its material in Awake, then scrolls that copy's texture
 * offset each frame by uvAnimationRate times the frame time.
 */
using UnityEngine;

public class AnimatedHorizontalScroll : MonoBehaviour {

    private Material currentMat;
    private float speed = 2f;

    public Vector2 uvOffset = Vector2.zero;
    public Vector2 uvAnimationRate = new Vector2(-0.5f, 0f);

    private float t = 0f;

    void Awake ()
    {
        currentMat = new Material (GetComponent<LineRenderer>().material);
        GetComponent<LineRenderer>().sharedMaterial = currentMat;
    }

    void Update()
    {
        if (uvOffset.x >= 1.0f) {
            // Subtracting 1 instead of zeroing keeps the overshoot, so the scroll shows no jump.
            uvOffset.x -= 1.0f;
        }

        if (uvOffset.y >= 1.0f) {
            uvOffset.y -= 1.0f;
        }

        uvOffset += uvAnimationRate * Time.deltaTime;
        currentMat.mainTextureOffset = uvOffset;
    }
}
