using UnityEngine;

/// <summary>
/// Inverse-kinematics settings of a pitch player's model, added to the child that holds its
/// Animator: the head follows lookObj, a keeper's saving hand (or both) reaches for rightHandObj.
/// The settings are applied in Unity's IK pass (OnAnimatorIK), which runs with the animation.
/// </summary>
public class IKControl : MonoBehaviour
{
    public enum SavingHand
    {
        LEFT,
        RIGHT,
        BOTH
    }

    public bool ikActive;
    public bool idleHead;
    public bool idleArms;
    public bool isHome;
    public Transform rightHandObj;
    public Transform lookObj;
    public SavingHand handToUse = SavingHand.RIGHT;
}
