/*
 * Starts an animation through the "begin" trigger and runs the stored callback when Complete is
 * invoked.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SimpleOnCompleteAnimator : MonoBehaviour
{
	[SerializeField] private Animator animator;

	UnityAction onComplete;

	public void Animate(UnityAction onComplete)
	{
		// Overwrites any earlier callback, so only the latest one runs.
		this.onComplete = onComplete;

		animator.SetTrigger("begin");
	}

	private void Complete()
	{
		onComplete();
	}
}
