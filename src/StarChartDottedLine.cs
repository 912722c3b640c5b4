/*
 * Stretches and rotates a line graphic between the local positions of two chart icons. Its Enter
 * animation replays only when the end icon changes.
 */
using UnityEngine;

public class StarChartDottedLine : MonoBehaviour
{
    [SerializeField] Animator animator;
    private RectTransform rt;
    /// <summary>
    /// The RectTransform is looked up lazily on first use and cached.
    /// </summary>
    private RectTransform RT
    {
        get
        {
            if (rt == null)
            {
                rt = gameObject.GetComponent<RectTransform>();
            }
            return rt;
        }
    }

    private RectTransform curEnd;

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show(RectTransform start, RectTransform end)
    {
        gameObject.SetActive(true);

        if (curEnd != end)
        {
            animator.SetTrigger("Enter");
            curEnd = end;
        }

        // The width becomes the start-to-end distance and the Z rotation becomes their angle.
        // Example: start (0,0) and end (3,4) give width 5 at about 53.1 degrees; the height is
        // kept.
        var distance = Vector2.Distance(start.localPosition, end.localPosition);
        var height = RT.sizeDelta.y;

        RT.localScale = Vector3.one;
        RT.sizeDelta = new Vector2(distance, height);

        RT.localPosition = start.localPosition;

        var angle = Mathf.Atan2(end.localPosition.y - start.localPosition.y, end.localPosition.x - start.localPosition.x) * Mathf.Rad2Deg;

        RT.rotation = Quaternion.Euler(0, 0, angle);
    }
}
