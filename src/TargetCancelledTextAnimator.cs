/*
 * Shows this GameObject through Animate and hides it again through Hide.
 */
using UnityEngine;

public class TargetCancelledTextAnimator : MonoBehaviour
{
    [SerializeField] private Animator animator;

    public void Animate()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
