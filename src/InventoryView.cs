/*
 * Paged list of the player's items of one type, commodities unless a subclass overrides
 * ItemTypeToShow. A page spans all item lists, with itemListCapacity slots per list.
 * PopulateWithItems fills the view slots for the current page from the filtered inventory and
 * hides the slots past the end. The page buttons appear only when a later or earlier page exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class InventoryView : SubView {
    [SerializeField]
    protected Button nextPageButton;
    [SerializeField]
    protected Button prevPageButton;
    [SerializeField]
    protected List<VerticalLayoutGroup> itemLists;
    [SerializeField]
    protected List<ViewItem> viewItems;
    [SerializeField]
    protected int itemListCapacity;

    protected List<Item> modelItems;
    protected int page;

    protected virtual ItemType ItemTypeToShow {
        get {
            return ItemType.Commodity;
        }
    }

    protected override void OnOpen(object data) {
        page = 0;
        PopulateWithItems();
        UpdatePageButtons();
    }

    public void GoToNextPage() {
        // At the last page the page number stays unchanged, but the page is redrawn either way.
        if (CanGoToNextPage()) {
            page++;
        }
        PopulateWithItems();
        UpdatePageButtons();
    }

    public void GoToPrevPage() {
        if (CanGoToPrevPage()) {
            page--;
        }
        PopulateWithItems();
        UpdatePageButtons();
    }

    protected virtual void PopulateWithItems() {
        // With 2 lists of 5 slots, page 1 covers items 10 to 19.
        var firstItemIndex = page * itemListCapacity * itemLists.Count;
        var endItemIndex = firstItemIndex + (itemListCapacity * itemLists.Count);
        var counter = 0;

        modelItems = InventoryDataManager.Items.Where(item => item.Type == ItemTypeToShow);
        var numItemsToShow = modelItems.Count;

        for (var i = firstItemIndex; i < endItemIndex; i++) {
            if (i >= numItemsToShow) {
                viewItems[counter].gameObject.SetActive(false);
            } else {
                // PopulateWithItems is passed as a callback so a slot can trigger a refill of the
                // page.
                viewItems[counter].Initialize(modelItems[i], PopulateWithItems);
            }
            counter++;
        }
    }

    protected bool CanGoToNextPage() {
        // True when items remain beyond the current page. With 10 slots per page and exactly 10
        // items, page 0 has no next page.
        return modelItems.Count > (page + 1) * itemListCapacity * itemLists.Count;
    }

    protected bool CanGoToPrevPage() {
        return page > 0;
    }

    protected void UpdatePageButtons() {
        nextPageButton.gameObject.SetActive(CanGoToNextPage());
        prevPageButton.gameObject.SetActive(CanGoToPrevPage());
    }
}
