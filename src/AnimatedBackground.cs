/*
 * Scrolls a private copy of shimmerMat diagonally each frame by uvAnimationRate times the frame
 * time, resetting each axis to 0 once it reaches 1. Other components take the copy from
 * GetShimmerMaterial, so they all animate together.
 */
using UnityEngine;

public class AnimatedBackground : MonoBehaviour {

    private CanvasRenderer rend;
    private float currentOffset;
    private float currentTiling;
    private float scrollSpeed = -0.2f;
    private float OffsetDivision = 2f;
    private float division = 2f;

    private float timeToScroll = 2f;
    private float max = 0.7f;
    private float min = 0.2f;

    private float t = 0f;

    public Material shimmerMat;
    private Material shimmerMatCopy;

    protected Vector2 uvOffset = Vector2.zero;
    public Vector2 uvAnimationRate = new Vector2(0.3f, 0.3f);
    public string textureName = "_MainTex";

    // Use this for initialization
    void Start () {
        // Copying keeps the animation off the shared material asset.
        shimmerMatCopy = new Material(shimmerMat);
    }
	
	// Update is called once per frame
	void Update () {
        if (shimmerMatCopy != null) {
            // Scroll diagonally
            if (uvOffset.x >= 1.0f) {
                uvOffset.x = 0.0f;
            }

            if (uvOffset.y >= 1.0f) {
                uvOffset.y = 0.0f;
            }

            uvOffset += uvAnimationRate * Time.deltaTime;
            shimmerMatCopy.mainTextureOffset = uvOffset;
        }
    }

    /// <summary>
    /// Returns null until Start has run.
    /// </summary>
    public Material GetShimmerMaterial() {
        return shimmerMatCopy;
    }
}
