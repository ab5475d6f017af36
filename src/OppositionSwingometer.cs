using UnityEngine;

/// <summary>
/// The aiming arrow over an opposition player's circle while that player shoots: it swings left
/// and right like the local shooter's swingometer until stopped, in the opposition's colour.
/// </summary>
public class OppositionSwingometer : MonoBehaviour
{
    // How far the arrow swings each side, and how many full swings it makes per second, as the
    // local swingometer's arrow at its slowest.
    private float maxAngle = 37.2f;
    private float swingsPerSecond = 0.65f;

    private float currentAngle;
    private int swingDirection = 1;
    private bool swinging;

    public void SetupColour(Color colour)
    {
        foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>(true))
        {
            Color c = colour;
            c.a = sr.color.a;
            sr.color = c;
        }
    }

    public void StartSwinging()
    {
        currentAngle = 0f;
        swingDirection = 1;
        swinging = true;
        SetArrowVisible(true);
    }

    public void StopSwinging()
    {
        swinging = false;
    }

    public void HideSwingArrow()
    {
        SetArrowVisible(false);
    }

    void Update()
    {
        if (!swinging)
        {
            return;
        }

        // The arrow covers four max angles per swing; it turns back once past either limit.
        currentAngle += swingDirection * maxAngle * 4f * swingsPerSecond * Time.deltaTime;
        if (currentAngle > maxAngle)
        {
            swingDirection = -1;
        }
        else if (currentAngle < -maxAngle)
        {
            swingDirection = 1;
        }
        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, -currentAngle);
    }

    private void SetArrowVisible(bool visible)
    {
        foreach (SpriteRenderer sr in GetComponentsInChildren<SpriteRenderer>(true))
        {
            sr.enabled = visible;
        }
    }
}
