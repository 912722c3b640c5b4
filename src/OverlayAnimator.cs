/*
 * Deactivates its own GameObject whenever AnimationFinished is called.
 */
using UnityEngine;

public class OverlayAnimator : MonoBehaviour
{
	public void AnimationFinished()
	{
		gameObject.SetActive(false);
	}
}
