/*
 * Shows the trade screen for a celestial body. OnOpen reads a TradeViewData and clears every tab,
 * container and highlight. It fills the name and description texts, then takes one of two paths.
 * If the body has no trader, it switches to the uninhabited layout and stops. Otherwise it stores
 * the trader, picks which tab set to show and fills the shared viewItems rows with the trader's
 * items for sale. Each Buy, Sell and Enchant action refills those same rows and passes itself to
 * every row as the refresh callback. The trader and selectedButton fields carry state from OnOpen
 * into OnContentUnhidden and OnClose.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TradeView : SubView
{
    /// <summary>
    /// None is set on each open, before any list has been filled, so no tab shows as highlighted.
    /// </summary>
    private enum TabButtonType { None, Buy, Sell, Enchant }

    /// <summary>
    /// Copied from the open data and reset to zero in OnClose; only the getter is public.
    /// </summary>
    public Vector3 PlayerExitDisplacement { get; private set; }

    [SerializeField]
    private Text nameText;

    [SerializeField]
    private Text nameTextUninhabited;

    [SerializeField]
    private Text descriptionTextUninhabited;

    [SerializeField]
    private Text alignmentTextUninhabited;

    [SerializeField]
    private Text descriptionText;

    [SerializeField]
    private Text flavorText;

    [SerializeField]
    private Image flavorImage;

    [SerializeField]
    private GameObject nothingToTrade;

    [SerializeField]
    private Text interactingText;

    [SerializeField]
    private GameObject currencyText;

    [SerializeField]
    private DecoratedTabButton defaultViewBuyButton;

    [SerializeField]
    private DecoratedTabButton defaultViewSellButton;

    [SerializeField]
    private DecoratedTabButton enchantViewBuyButton;

    [SerializeField]
    private DecoratedTabButton enchantViewSellButton;

    [SerializeField]
    private DecoratedTabButton enchantButton;

    [SerializeField]
    private GameObject buySellTabsContainer;

    [SerializeField]
    private GameObject buySellEnchantTabsContainer;

    [SerializeField]
    private GameObject scavengeTabOutline;

    [SerializeField]
    private GameObject menuButtonObj;

    [SerializeField]
    private GameObject closeButtonObj;

    [SerializeField]
    private Button ftueHelpButton;

    [SerializeField]
    private List<VerticalLayoutGroup> itemLists;

    [SerializeField]
    private List<ViewItem> viewItems;

    [SerializeField]
    private GameObject scanningEffect;

    /// <summary>
    /// Null when the opened body has no trader. OnClose and OnContentUnhidden check for that, but
    /// UpdateFlavorText and the Populate methods use it directly. They must therefore only run
    /// after OnOpen has stored a trader.
    /// </summary>
    private TradingEntity trader;

    private TabButtonType selectedButton;

    /// <summary>
    /// Set to either the default or the enchant tab set's buttons. Both stay null for a scavengable
    /// trader that does not enchant. SetTabButtonAction and SetSelectedButton skip null buttons.
    /// </summary>
    private DecoratedTabButton activeBuyButton;

    private DecoratedTabButton activeSellButton;

    /// <summary>
    /// In TradeSell and TradeBuy, both the menu and close buttons are hidden and the help button
    /// reopens the tutorial view. TradeFinish brings back only the close button. Every other state
    /// shows menu and close and hides help.
    /// </summary>
    public void SetFTUEState(FTUEState ftueState)
    {
        switch (ftueState)
        {
            case FTUEState.TradeSell:
            case FTUEState.TradeBuy:
                menuButtonObj.SetActive(false);
                closeButtonObj.SetActive(false);
                ftueHelpButton.gameObject.SetActive(true);
                ftueHelpButton.SetAction(delegate
                {
                    GameController.Instance.SubviewController.ShowFTUEViewWithCurrentState();
                });
                break;
            case FTUEState.TradeFinish:
                menuButtonObj.SetActive(false);
                closeButtonObj.SetActive(true);
                ftueHelpButton.gameObject.SetActive(true);
                ftueHelpButton.SetAction(delegate
                {
                    GameController.Instance.SubviewController.ShowFTUEViewWithCurrentState();
                });
                break;
            default:
                menuButtonObj.SetActive(true);
                closeButtonObj.SetActive(true);
                ftueHelpButton.gameObject.SetActive(false);
                break;
        }
    }

    protected override void OnOpen(object data)
    {
        TradeViewData tradeViewData = data.CastToType<TradeViewData>();

        // Opening the body whose reference is "taranis" while in the Landing state moves the
        // tutorial on to TradeSell.
        if (GameController.Instance.FTUEController.GameState == FTUEState.Landing && tradeViewData.Body.Reference == "taranis")
            GameController.Instance.FTUEController.SetGameState(FTUEState.TradeSell, false);

        // Logs the body reference, the current currency and the cargo as "count / capacity", for
        // example "3 / 10".
        ZalviDex.Log("InteractCelestialBody",
            PairFactory.Make<string, object>("reference", tradeViewData.Body.Reference),
            PairFactory.Make<string, object>("currency", InventoryDataManager.Currency),
            PairFactory.Make<string, object>("num_cargo", InventoryDataManager.CargoCount + " / " + InventoryDataManager.CargoCapacity)
        );

        // The scanning effect shows only for the Communicating and Scanning message types.
        scanningEffect.gameObject.SetActive(tradeViewData.Body.InteractingMessageType == CelestialBody.InteractingMessage.Communicating || tradeViewData.Body.InteractingMessageType == CelestialBody.InteractingMessage.Scanning);
        interactingText.text = tradeViewData.Body.InteractingText;

        PlayerExitDisplacement = tradeViewData.PlayerExitDisplacement;

        // Clears every highlight and both tab containers so nothing from the previous open stays
        // visible. Containers are turned back on below only for the kind of trader found.
        defaultViewBuyButton.SetSelected(false);
        defaultViewSellButton.SetSelected(false);
        enchantViewBuyButton.SetSelected(false);
        enchantViewSellButton.SetSelected(false);
        enchantButton.SetSelected(false);
        scavengeTabOutline.SetActive(false);


        buySellTabsContainer.SetActive(false);
        buySellEnchantTabsContainer.SetActive(false);
        activeBuyButton = null;
        activeSellButton = null;
        trader = null;

        // Both active buttons were just set to null, so this records None and affects only
        // enchantButton.
        SetSelectedButton(TabButtonType.None);

        nameText.text = tradeViewData.Body.Name.ToUpper();
        // For a tutorial-forbidden area, the uninhabited texts show "???" instead of the name and
        // alignment.
        nameTextUninhabited.text = tradeViewData.FTUEForbiddenArea ? "???" : tradeViewData.Body.Name.ToUpper();
        alignmentTextUninhabited.text = tradeViewData.FTUEForbiddenArea ? "???" : tradeViewData.Body.TargetedText.ToUpper();

        descriptionText.text = tradeViewData.Body.Description;
        descriptionTextUninhabited.text = tradeViewData.FTUEForbiddenArea ? "You should complete the tutorial before checking this out  :)" : tradeViewData.Body.Description;
        // With no trader the view stops here, and OnClose has no trader to save.
        if (tradeViewData.Trader == null)
        {
            ShowNothingToTradeText();
            flavorImage.gameObject.SetActive(false);
            flavorText.gameObject.SetActive(false);
            return;
        }

        DontShowNothingToTradeText();

        trader = tradeViewData.Trader;
        // Time updates are applied first so the flavor text and item lists read the trader's
        // current state.
        trader.ApplyTimeUpdates();

        UpdateFlavorText();

        flavorImage.gameObject.SetActive(true);
        flavorText.gameObject.SetActive(true);
        // The image turned on just above is hidden again when the trader has no sprite.
        if (trader.FlavorImage == null)
        {
            flavorImage.gameObject.SetActive(false);
        }
        else
        {
            flavorImage.gameObject.SetActive(true);
            flavorImage.sprite = trader.FlavorImage;
        }

        // Enchant is checked first, so a trader that both enchants and is scavengable gets the
        // three-tab set. A scavengable trader that does not enchant gets only the scavenge
        // outline, and both active buttons stay null.
        if (trader.Enchants)
        {
            buySellEnchantTabsContainer.SetActive(true);
            activeBuyButton = enchantViewBuyButton;
            activeSellButton = enchantViewSellButton;
        }
        else if (!trader.Scavengable)
        {
            buySellTabsContainer.SetActive(true);
            activeBuyButton = defaultViewBuyButton;
            activeSellButton = defaultViewSellButton;
        }
        else if (trader.Scavengable)
        {
            scavengeTabOutline.SetActive(true);
        }

        // The Buy tab lists the trader's ItemsForSale and the Sell tab lists its ItemsForBuy. Any
        // null button is skipped.
        SetTabButtonAction(activeBuyButton, PopulateWithItemsForSale);
        SetTabButtonAction(activeSellButton, PopulateWithItemsToBuy);
        SetTabButtonAction(enchantButton, PopulateWithEnchantOptions);

        // The for-sale list is filled on every open that has a trader, including a scavengable one
        // that has no buy or sell tab.
        PopulateWithItemsForSale();
    }

    protected override void OnClose()
    {
        // Cleared so a later read does not see the last body's displacement.
        PlayerExitDisplacement = Vector3.zero;

        // Closing the view during TradeFinish moves the tutorial on to AlmostDone.
        if (GameController.Instance.FTUEController.GameState == FTUEState.TradeFinish)
            GameController.Instance.FTUEController.SetGameState(FTUEState.AlmostDone, false);

        if (trader != null)
            trader.SaveState();
    }

    protected override void OnContentUnhidden()
    {
        // Only the enchant list is rebuilt when the content reappears, and only while that tab is
        // selected for an enchanting trader.
        if (selectedButton == TabButtonType.Enchant && trader != null && trader.Enchants)
            PopulateWithEnchantOptions();
    }

    /// <summary>
    /// Hides every row, then reuses the first two rows for the Cargo and Thrust enchant options.
    /// viewItems therefore needs at least two entries. Both rows get this method as their refresh
    /// callback.
    /// </summary>
    private void PopulateWithEnchantOptions()
    {
        UpdateFlavorText();

        SetSelectedButton(TabButtonType.Enchant);

        viewItems.ForEach(item => { item.gameObject.SetActive(false);});

        viewItems[0].Initialize(EnchantType.Cargo, PopulateWithEnchantOptions);
        viewItems[1].Initialize(EnchantType.Thrust, PopulateWithEnchantOptions);
    }

    private void PopulateWithItemsForSale()
    {
        UpdateFlavorText();

        SetSelectedButton(TabButtonType.Buy);

        // Row i shows sale i, and rows past the item count are hidden. For example, 3 items and 5
        // rows initialize rows 0 to 2 and hide rows 3 and 4. Items past the row count are not
        // shown.
        List<VendorItem> sales = trader.ItemsForSale;
        int num_sales = trader.ItemsForSale.Count;
        for (int i = 0; i < viewItems.Count; i++)
        {
            bool dontShow = i >= num_sales;
            if (dontShow)
            {
                viewItems[i].gameObject.SetActive(false);
            }
            else
            {
                viewItems[i].Initialize(sales[i], trader, PopulateWithItemsForSale);
            }
        }

    }

    /// <summary>
    /// Same row filling as the for-sale list, but over the items the trader buys from the player.
    /// </summary>
    private void PopulateWithItemsToBuy()
    {
        UpdateFlavorText();

        SetSelectedButton(TabButtonType.Sell);

        List<ItemToBuy> purchases = trader.ItemsForBuy;
        int num_purchases = trader.ItemsForBuy.Count;
        for (int i = 0; i < viewItems.Count; i++)
        {
            bool dontShow = i >= num_purchases;
            if (dontShow)
            {
                viewItems[i].gameObject.SetActive(false);
            }
            else
            {
                viewItems[i].Initialize(purchases[i], trader, PopulateWithItemsToBuy);
            }
        }
    }

    /// <summary>
    /// The trader recomputes its flavor text first, then the result is copied to the label.
    /// </summary>
    private void UpdateFlavorText()
    {
        trader.UpdateFlavorText();
        flavorText.text = trader.FlavorText;
    }

    /// <summary>
    /// Stores the tab and highlights only its matching button. Any null button is skipped.
    /// </summary>
    private void SetSelectedButton(TabButtonType selectedButton)
    {
        this.selectedButton = selectedButton;

        if (activeBuyButton != null)
            activeBuyButton.SetSelected(selectedButton == TabButtonType.Buy);
        if (activeSellButton != null)
            activeSellButton.SetSelected(selectedButton == TabButtonType.Sell);
        if (enchantButton != null)
            enchantButton.SetSelected(selectedButton == TabButtonType.Enchant);
    }

    /// <summary>
    /// Switches to the uninhabited layout: hides the currency and every item list, and swaps the
    /// name and description for their uninhabited versions.
    /// </summary>
    private void ShowNothingToTradeText()
    {
        nothingToTrade.gameObject.SetActive(true);
        currencyText.SetActive(false);

        foreach(VerticalLayoutGroup itemList in itemLists)
        {
            itemList.gameObject.SetActive(false);
        }

        nameText.gameObject.SetActive(false);
        descriptionText.gameObject.SetActive(false);
        nameTextUninhabited.gameObject.SetActive(true);
        descriptionTextUninhabited.gameObject.SetActive(true);


    }

    /// <summary>
    /// Reverses ShowNothingToTradeText, turning on the trade layout and hiding the uninhabited
    /// texts.
    /// </summary>
    private void DontShowNothingToTradeText()
    {
        nothingToTrade.gameObject.SetActive(false);
        currencyText.SetActive(true);

        foreach (VerticalLayoutGroup itemList in itemLists)
        {
            itemList.gameObject.SetActive(true);
        }

        nameText.gameObject.SetActive(true);
        descriptionText.gameObject.SetActive(true);
        nameTextUninhabited.gameObject.SetActive(false);
        descriptionTextUninhabited.gameObject.SetActive(false);
    }

    /// <summary>
    /// Leaves the button unchanged when either the button or the action is null.
    /// </summary>
    private void SetTabButtonAction(DecoratedTabButton button, UnityEngine.Events.UnityAction action)
    {
        if (button == null || action == null)
            return;

        button.SetOnClickAction(action);
    }

}
