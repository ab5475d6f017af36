/*
 * Forwards pointer presses on this object to another object's Animator, firing its Pressed trigger
 * on down and Normal on up. Until SetupRemoteAnimator supplies that Animator, each event is only
 * logged.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RemoteButtonAnimator : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IEventSystemHandler
{
	private Animator remoteAnimator;

	public void SetupRemoteAnimator(Animator remoteSource)
	{
		remoteAnimator = remoteSource;
	}

	public void OnPointerDown(PointerEventData evd)
	{
		AnimateButtonDown();
	}

	public void OnPointerUp(PointerEventData evd)
	{
		AnimateButtonUp();
	}

	public void AnimateButtonDown()
	{
		if (remoteAnimator == null)
		{
			Util.DebugLog("No remote animator set. (Down)");
		}
		else
		{
			remoteAnimator.SetTrigger("Pressed");
		}
	}

	public void AnimateButtonUp()
	{
		if (remoteAnimator == null)
		{
			Util.DebugLog("No remote animator set. (Up)");
		}
		else
		{
			remoteAnimator.SetTrigger("Normal");
		}
	}
}
