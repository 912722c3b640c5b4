/*
 * Passes clicks on the axis button to the chart's callback and animates between the top-down and
 * side-view states, tracking which one is showing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DynamicStarChartAxisToggleButton : MonoBehaviour
{
    [SerializeField] private Button button;
    [SerializeField] private Animator animator;

    private bool topDown;
    private UnityAction onClick;

    public void Initialize(UnityAction onClick)
    {
        this.onClick = onClick;
        button.SetAction(OnClick);

        topDown = true;
    }

    private void OnClick()
    {
        // The callback runs before the flag flips and the animation trigger fires.
        onClick.Invoke();
        topDown = !topDown;

        Animate();
    }

    private void Animate()
    {
        animator.SetTrigger(topDown ? "ToTopDown" : "ToSideView");
    }

    protected void OnEnable()
    {
        // Resets to top-down on enable, matching the chart's reset to the Z axis on Show.
        topDown = true;

        if(!animator.isInitialized)
        {
            animator.Rebind();
        }
    }
}
