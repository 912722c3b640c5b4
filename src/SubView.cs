/*
 * Base for panels that are opened and closed with optional hideable content and control over
 * canvas sorting. Open and Close are guarded by the open flag, so repeated calls do nothing.
 * Subclasses react through the OnOpen, OnClose, OnContentHidden and OnContentUnhidden hooks.
 */
using UnityEngine;

public abstract class SubView : MonoBehaviour
{
    const string SUBVIEW_SORT_LAYER = "SubViews";

    private enum ContentHideState
    {
        NotSpecified, // has neither been hidden or unhidden since opened
        NotHidden,    // has been unhidden since being opened
        Hidden        // has been hidden since being opened
    }

    [SerializeField] GameObject hideableContent;
    [SerializeField] bool hideHUDWhileOpen;
    [SerializeField] bool dontCauseOtherSubviewsToHideContent; // when this subview opens, don't tell all the other open subviews to hide their content
    [SerializeField] Canvas canvas;

    public bool HideHUDWhileOpen { get { return hideHUDWhileOpen; } }
    public bool DontCauseOtherSubviewsToHideContent { get { return dontCauseOtherSubviewsToHideContent; } }

    private bool open = false;

    private ContentHideState contentHideState = ContentHideState.NotSpecified;

    public void Open(object data)
    {
        if (open == true) return;
        open = true;
        // Resetting to NotSpecified makes the following UnhideContent run even if the content was
        // left unhidden last time, so OnContentUnhidden fires on each open.
        contentHideState = ContentHideState.NotSpecified;
        gameObject.SetActive(true);
        UnhideContent();
        // OnOpen runs after activation and unhiding, so subclasses find their content active.
        OnOpen(data);
    }

    public void Close()
    {
        if (open == false) return;
        open = false;
        gameObject.SetActive(false);
        OnClose();
    }

    public void HideContent()
    {
        // A missing hideableContent makes hiding and unhiding do nothing, and a repeated call in
        // the same state is ignored.
        if (hideableContent == null || contentHideState == ContentHideState.Hidden) return;
        contentHideState = ContentHideState.Hidden;
        hideableContent.SetActive(false);
        OnContentHidden();
    }

    public void UnhideContent()
    {
        if (hideableContent == null || contentHideState == ContentHideState.NotHidden) return;
        contentHideState = ContentHideState.NotHidden;
        hideableContent.SetActive(true);
        OnContentUnhidden();
    }

    public void SetSortOrder(int order)
    {
        // Overriding sorting lets this canvas set its own order within the SubViews layer instead
        // of inheriting its parent's.
        canvas.overrideSorting = true;
        canvas.sortingLayerName = SUBVIEW_SORT_LAYER;
        canvas.sortingOrder = order;
    }

    protected virtual void OnOpen(object data) { }

    protected virtual void OnClose() { }

    protected virtual void OnContentHidden() { }

    protected virtual void OnContentUnhidden() { }
}
