/*
 * Deactivates its own GameObject when its private Disable method runs.
 */
using UnityEngine;

public class SimpleDisableOnFinishAnimator : MonoBehaviour
{
	void Disable()
	{
		gameObject.SetActive(false);
	}
}
