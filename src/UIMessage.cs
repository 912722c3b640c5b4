/*
 * Shows a temporary text message that removes itself. Initialize formats the text and gets the
 * Text and CanvasGroup from the same object. It then starts an ActionQueue that fades in, out and
 * in again, 0.1 seconds each. The queue then waits `time` seconds before a 0.4 second fade-out and
 * destroys the object. UpdateText and HideEarly change that last wait through fadeOutTweenId.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMessage : MonoBehaviour
{
    /// <summary>
    /// Hex color strings for message text.
    /// </summary>
    public static readonly string DEFAULT = "#D0DEDE"; // off white
    public static readonly string BLUE = "#00B5FF";
    public static readonly string PURPLE = "#FF00E2";
    public static readonly string ORANGE = "#FFA500";
    public static readonly string GREEN = "#00FF00";
    public static readonly string RED = "#FF002F";
    public static readonly string GRAY = "#808080";
    public static readonly string WHITE = "#FFFFFF";

    private CanvasGroup canvasGroup;

    private Text text;

    /// <summary>
    /// Null until the final fade-out tween has started. Until then, UpdateText and HideEarly do not
    /// change any timing.
    /// </summary>
    private int? fadeOutTweenId;

    private float time;

    private bool hideEarly;

    public void Initialize(string message, float time)
    {
        text = GetComponent<Text>();

        text.text = Utilities.FormatMessageForUI(message);
        
        canvasGroup = GetComponent<CanvasGroup>();
        
        this.time = time;            

        hideEarly = false;
        Animate();
    }

    /// <summary>
    /// Replaces the text and, when stopFade is set and HideEarly has not been called, sets the
    /// fade-out's delay back to the full time.
    /// </summary>
    public void UpdateText(string newMessage, bool stopFade = true)
    {
        text.text = Utilities.FormatMessageForUI(newMessage);
        if (fadeOutTweenId != null && stopFade && !hideEarly)
        {
            Extensions.GetTween((int)fadeOutTweenId).setDelay(time);
        }

    }

    /// <summary>
    /// Sets the fade-out's delay to zero. Setting hideEarly also stops later UpdateText calls from
    /// restoring the delay.
    /// </summary>
    public void HideEarly()
    {
        if (fadeOutTweenId == null)
        {
            return;
        }

        hideEarly = true;
        Extensions.GetTween((int)fadeOutTweenId).setDelay(0);
    }

    private void Animate()
    {
        // Each tween hands control to the next step through Continue. All steps are queued with
        // zero extra delay.
        ActionQueue animQueue = new ActionQueue();
        animQueue.Enqueue(() =>
        {
            LeanTweenHelper.CanvasGroupAlpha(gameObject, canvasGroup, 0f, 1f, 0.1f).Continue(animQueue);
        }, 0f);
        animQueue.Enqueue(() =>
        {
            LeanTweenHelper.CanvasGroupAlpha(gameObject, canvasGroup, 1f, 0f, 0.1f).Continue(animQueue);
        }, 0f);
        animQueue.Enqueue(() =>
        {
            LeanTweenHelper.CanvasGroupAlpha(gameObject, canvasGroup, 0f, 1f, 0.1f).Continue(animQueue);
        }, 0f);
        animQueue.Enqueue(() =>
        {
            // The id is kept so UpdateText and HideEarly can change the delay on this fade-out.
            fadeOutTweenId = LeanTweenHelper.CanvasGroupAlpha(gameObject, canvasGroup, 1f, 0f, 0.4f).setDelay(time).Continue(animQueue).id;
        }, 0f);
        // The last step destroys the message's GameObject once the fade-out hands control back to
        // the queue.
        animQueue.EnqueueInstant(() =>
        {
            Destroy(gameObject);
        });
        animQueue.Begin();
    }
}
