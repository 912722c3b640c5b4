/*
 * Base vendor logic for the trader subclasses. Each trader holds VendorItem entries it sells and
 * ItemToBuy entries it buys, loaded in Start from SaveDataStore under its reference and written
 * back by SaveState. Subclasses supply starting lists, which also serve as templates for refilling
 * sold-out entries, and an UpdateStockOverTime hook that ApplyTimeUpdates calls with the minutes
 * since its previous call. Quantity changes go through ChangeQuantityOfItemForSale and
 * ChangeQuantityOfItemForBuy, which drop entries reaching zero, tie buy demand to how far sale
 * stock has fallen, and save. The lists are null until Start runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A struct, so reading itemsForSale[i] yields a copy; every change here builds a new VendorItem
/// and assigns it back at the same index.
/// </summary>
[Serializable]
public struct VendorItem
{
    public int Price
    {
        get;
        set;
    }

    public Item ItemForSale
    {
        get;
        private set;
    }

    public VendorItem(Item item, int price)
    {
        this.Price = price;
        this.ItemForSale = item;
    }
}

/// <summary>
/// Also a struct with private setters on Name, Rarity and IconRef; TradingEntity changes Quantity
/// or Price by constructing a fresh ItemToBuy and storing it back.
/// </summary>
[Serializable]
public struct ItemToBuy
{
    public string Name
    {
        get;
        private set;
    }

    public int Quantity
    {
        get;
        set;
    }

    public int Price
    {
        get;
        set;
    }

    public Rarity Rarity
    {
        get;
        private set;
    }

    public string IconRef
    {
        get;
        private set;
    }

    /// <summary>
    /// Argument order differs from the property order: icon, name, rarity, quantity, then price.
    /// </summary>
    public ItemToBuy(string iconRef, string name, Rarity rarity, int quant, int price)
    {
        this.Name = name;
        this.Quantity = quant;
        this.Price = price;
        this.Rarity = rarity;
        this.IconRef = iconRef;
    }
}

/// <summary>
/// TradingEntities behave as Vendors that the player can buy from or sell to.
/// TradingEntities (traders?) provide items for sale and will purchase items.
/// Traders have a set stock of items to buy that will fluctuate over time,
/// and an indefinite set of items to sell that fluctuates over time.
/// </summary>
public class TradingEntity : MonoBehaviour
{
    [SerializeField] protected Sprite flavorImage;
    /// <summary>
    /// Key passed to every SaveDataStore call for this trader, and named in the missing celestial
    /// body warning.
    /// </summary>
    [SerializeField] string reference;
    [SerializeField] bool scavengable;
    [SerializeField] bool enchants;
    [SerializeField] CelestialBody associatedCelestialBody; // should not be null.
    
    // Traders will restock over time. We'll keep track of data
    // in memory which will reset when the game exits, but save
    // data to disk whenever the player interacts.
    long timeLastUpdated = 0;

    // This is really a string, so same as above we keep track of data in memory that will
    // regenerate itself when the game is started, and save to disk
    // whenever players interact with Trader.
    string flavorText;

    /// <summary>
    /// Both lists are null until LoadState runs from Start.
    /// </summary>
    List<VendorItem> itemsForSale;
    List<ItemToBuy> itemsForBuy;

    // (debug) Set this to change the time scale by a multiplier for testing.
    // Set > 1 for faster results, which allows you to see items change in your
    // first seesion.
    public static int OverrideTimescale = 1;

    #region Properties
    /// <summary>
    /// Defaults to empty; the subclass overrides build a new list on every read, so each template
    /// lookup below re-creates it.
    /// </summary>
    protected virtual List<VendorItem> InitialItemsForSale
    {
        get
        {
            return new List<VendorItem>();
        }
    }

    protected virtual List<ItemToBuy> InitialItemsForBuy
    {
        get
        {
            return new List<ItemToBuy>();
        }
    }
   public CelestialBody AssociatedCelestialBody{ get { return associatedCelestialBody; } }

    public Sprite FlavorImage{ get{ return this.flavorImage; } }
    public string FlavorText{ get{ return this.flavorText; } }

    public bool Scavengable{ get{ return this.scavengable; } }

    public bool Enchants{ get{ return this.enchants; } }

    /// <summary>
    /// Returns the live list: changes made through it skip SaveState until a later quantity change
    /// saves.
    /// </summary>
    public List<VendorItem> ItemsForSale{ get{ return this.itemsForSale; } }

    public List<ItemToBuy> ItemsForBuy{ get{ return this.itemsForBuy; } }
    #endregion

    /// <summary>
    /// Called only from ApplyTimeUpdates, with whole minutes already scaled.
    /// </summary>
    protected virtual void UpdateStockOverTime(int minsPassed)
    {
    }

    public virtual void UpdateFlavorText()
    {
    }

    /// <summary>
    /// LoadState must come first because flavor text overrides may read stock, as ProximusTrader
    /// does.
    /// </summary>
    public void Start()
    {
        LoadState();
        UpdateFlavorText();

        if (associatedCelestialBody == null)
        {
            Utilities.LogWarning("Trader: " + this.reference + " does not have an associated celestial body!");
        }
    }

    /// <summary>
    /// Applies quantDiff to the first sale entry with this name; matching is by display Name, not
    /// icon reference.
    /// </summary>
    public void ChangeQuantityOfItemForSale(string itemName, int quantDiff)
    {
        bool found = false;
        for (int i = 0; i < itemsForSale.Count; ++i)
        {
            if (itemsForSale[i].ItemForSale.Name == itemName)
            {
                int newStock = itemsForSale[i].ItemForSale.Quantity + quantDiff;

                // A result of zero or below removes the entry, so taking more than the stock
                // empties it without going negative.
                if (newStock <= 0)
                {
                    // Remove from List
                    itemsForSale.RemoveAt(i);
                }
                else
                {
                    Item iData = new Item(ItemsForSale[i].ItemForSale.IconRef, ItemsForSale[i].ItemForSale.Type, ItemsForSale[i].ItemForSale.Name, ItemsForSale[i].ItemForSale.Description, ItemsForSale[i].ItemForSale.Rarity, newStock);
                    itemsForSale[i] = new VendorItem(iData, itemsForSale[i].Price);
                }

                found = true;
                break;
            }
        }

        // Item is off the shelf, can we replenish from supply?
        if (!found && quantDiff > 0)
        {
            // A refilled entry takes the template's starting price, not any price it had before
            // selling out, and exactly quantDiff units; names absent from the template are
            // ignored.
            foreach (VendorItem v in InitialItemsForSale)
            {
                if (v.ItemForSale.Name == itemName)
                {
                    Item iData = new Item(v.ItemForSale.IconRef, v.ItemForSale.Type, v.ItemForSale.Name, v.ItemForSale.Description, v.ItemForSale.Rarity, quantDiff);
                    itemsForSale.Add(new VendorItem(iData, v.Price));

                    break;
                }
            }
        }

        //----------------------
        // Refresh demand
        //----------------------
        foreach (ItemToBuy sellable in InitialItemsForBuy)
        {
            if (sellable.Name == itemName)
            {
                // Demand target is starting demand plus units sold down from starting stock:
                // starting buy 100, starting sale 50, current sale 30 and current buy 90 give -90
                // + 100 + 50 - 30 = 30, lifting demand to 120.
                int demandChange = -this.GetCurrentQuantityOfItemForBuy(itemName) + sellable.Quantity + this.GetInitialQuantityOfItemForSale(itemName) - this.GetCurrentQuantityOfItemForSale(itemName);
                this.ChangeQuantityOfItemForBuy(
                    itemName, 
                    demandChange,
                    quantDiff > 0 // dontRecurse: If the player is BUYING from future stock, we don't want players to exploit demand, so don't increase demand from sale.
                    );
            }
        }

        SaveState();
    }

    /// <summary>
    /// Applies quantDiff to the first buy entry with this name, removing it at zero or below, or
    /// refills a missing entry from the template when quantDiff is positive; every path saves.
    /// </summary>
    public void ChangeQuantityOfItemForBuy(string itemName, int quantDiff, bool dontRecurse=false)
    {
        for (int i = 0; i < itemsForBuy.Count; ++i)
        {
            if (itemsForBuy[i].Name == itemName)
            {
                int newQuantity = itemsForBuy[i].Quantity + quantDiff;

                if (newQuantity <= 0)
                {
                    itemsForBuy.RemoveAt(i);
                }
                else
                {
                    itemsForBuy[i] = new ItemToBuy(
                        itemsForBuy[i].IconRef,
                        itemsForBuy[i].Name,
                        itemsForBuy[i].Rarity,
                        newQuantity,
                        itemsForBuy[i].Price
                    );

                    // Purchasing from player removes from available sales. Since there's a limited amount of demand
                    // on this planet, it will take away from selling.
                    if (quantDiff < 0 && !dontRecurse)
                    {
                        // A drop in demand gives the same number of units back to sale stock if
                        // the item is sold here; that call comes back with a positive diff, so it
                        // passes dontRecurse true and the exchange stops after one round.
                        foreach (VendorItem v in InitialItemsForSale)
                        {
                            if (v.ItemForSale.Name == itemName)
                            {
                                ChangeQuantityOfItemForSale(itemName, -quantDiff);
                                break;
                            } 
                        }
                    }
                }

                SaveState();
                return;
            }
        }

        // Item is off the shelf, can we replenish from supply?
        if (quantDiff > 0)
        {
            foreach (ItemToBuy v in InitialItemsForBuy)
            {
                if (v.Name == itemName)
                {
                    itemsForBuy.Add(new ItemToBuy(v.IconRef, v.Name, v.Rarity, quantDiff, v.Price));
                    break;
                }
            }
        }

        SaveState();
    }

    /// <summary>
    /// Elapsed time is measured from timeLastUpdated, which is reset to now before the update, so
    /// fractions of a minute lost to truncation are not carried into the next call.
    /// </summary>
    public void ApplyTimeUpdates()
    {
        long now = Utilities.GetUnixTimeMillis();
        long diff = now - this.timeLastUpdated;
        this.timeLastUpdated = now;

        // Milliseconds to minutes, scaled by both multipliers: with each at 1, 150000 ms gives 2.5
        // and becomes 2.
        int minsPassed = (int)(diff * OverrideTimescale * DesignConstants.DEFAULT_TRADER_TIME_MULTIPLIER / (60.0f * 1000.0f)); // ms
        UpdateStockOverTime(minsPassed);
    }

    #region State
    /// <summary>
    /// The only path that sends timeLastUpdated to SaveDataStore; the price methods below never
    /// call it, so price changes persist only when a later save runs.
    /// </summary>
    public void SaveState()
    {
        SaveDataStore.SaveTraderItemsForSale(itemsForSale, reference);
        SaveDataStore.SaveTraderItemsForBuy(itemsForBuy, reference);
        SaveDataStore.SaveTraderTimeLastUpdated(timeLastUpdated, reference);
    }

    /// <summary>
    /// Hands SaveDataStore the subclass's starting lists along with the reference, then reads the
    /// last update time.
    /// </summary>
    void LoadState()
    {
        this.itemsForSale = SaveDataStore.LoadTraderItemsForSale(this.InitialItemsForSale, this.reference);
        this.SantitizeItemsForSale();
        this.itemsForBuy = SaveDataStore.LoadTraderItemsForBuy(this.InitialItemsForBuy, this.reference);
        this.timeLastUpdated = SaveDataStore.LoadTraderTimeLastUpdated(this.reference);
    }
    #endregion

    #region Helpers
    protected void SetFlavorText(string newText)
    {
        this.flavorText = newText;
    }

    /// <summary>
    /// First match or 0, so a missing entry and an empty one look the same to callers.
    /// </summary>
    protected int GetCurrentQuantityOfItemForBuy(string itemName)
    {
        foreach (ItemToBuy stockItem in this.itemsForBuy)
        {
            if (stockItem.Name == itemName)
            {
                return stockItem.Quantity;
            }
        }

        return 0;
    }

    protected int GetCurrentQuantityOfItemForSale(string itemName)
    {
        foreach (VendorItem stockItem in this.itemsForSale)
        {
            if (stockItem.ItemForSale.Name == itemName)
            {
                return stockItem.ItemForSale.Quantity;
            }
        }

        return 0;
    }

    /// <summary>
    /// True when any sale entry holds a positive quantity; an empty list gives false.
    /// </summary>
    protected bool HasAnyItemsForSale()
    {
        foreach (VendorItem stockItem in this.itemsForSale)
        {
            if (stockItem.ItemForSale.Quantity > 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Reads the template, not the live list; used by the demand calculation.
    /// </summary>
    int GetInitialQuantityOfItemForSale(string itemName)
    {
        foreach (VendorItem stockItem in this.InitialItemsForSale)
        {
            if (stockItem.ItemForSale.Name == itemName)
            {
                return stockItem.ItemForSale.Quantity;
            }
        }

        return 0;
    }

    /// <summary>
    /// Raises sale stock by whole units toward a cap and never lowers it: amt 30, max 362,
    /// variation 180 and a roll of 100 give a cap of 262, so with 250 in stock 12 units are added.
    /// </summary>
    protected void IncrQuantOfItemForSale(string itemName, float amt, int max, int randomVariation=0)
    {
        // Get available increment, and max bulk
        int availableIncr = (int)Mathf.Floor(amt);
        // UnityEngine.Random.Range with ints excludes the upper bound, so the cap drops by 0 to
        // randomVariation-1.
        int maxBulk = randomVariation <= 0 ? max : max - UnityEngine.Random.Range(0, randomVariation);
        int currQuant = this.GetCurrentQuantityOfItemForSale(itemName);
        int remainder = maxBulk - currQuant;
        remainder = Mathf.Max(0, remainder);

        int actualIncr = Mathf.Min(remainder, availableIncr);

        if (actualIncr > 0)
        {
            this.ChangeQuantityOfItemForSale(itemName, actualIncr);
        }
    }

    /// <summary>
    /// Same rule for demand; a positive increase goes through ChangeQuantityOfItemForBuy, which
    /// saves.
    /// </summary>
    protected void IncrQuantOfItemForBuy(string itemName, float amt, int max, int randomVariation = 0)
    {
        // Get available increment, and max bulk
        int availableIncr = (int)Mathf.Floor(amt);
        int maxBulk = randomVariation <= 0 ? max : max - UnityEngine.Random.Range(0, randomVariation);
        int currQuant = this.GetCurrentQuantityOfItemForBuy(itemName);
        int remainder = maxBulk - currQuant;
        remainder = Mathf.Max(0, remainder);

        int actualIncr = Mathf.Min(remainder, availableIncr);

        if (actualIncr > 0)
        {
            this.ChangeQuantityOfItemForBuy(itemName, actualIncr);
        }
    }

    /// <summary>
    /// Skips entirely below threshold minutes; otherwise every matching entry, not just the first,
    /// moves by a random step and is clamped into minPrice to maxPrice.
    /// </summary>
    protected void FluctuateSalePrice(string itemName, int minsPassed, int threshold, int minPrice, int maxPrice, int randomVariation)
    {
        if (minsPassed < threshold)
        {
            return;
        }

        for (int i = 0; i < itemsForSale.Count; ++i)
        {
            if (itemsForSale[i].ItemForSale.Name == itemName)
            {
                int pricePoint = itemsForSale[i].Price;
                // Integer Range gives -randomVariation to randomVariation-1, so a variation of 3
                // yields -3 to 2.
                pricePoint += UnityEngine.Random.Range(-randomVariation, randomVariation);
                pricePoint = Mathf.Clamp(pricePoint, minPrice, maxPrice);

                itemsForSale[i] = new VendorItem(itemsForSale[i].ItemForSale, pricePoint);
            }
        }
    }

    /// <summary>
    /// Like FluctuateSalePrice, but the ceiling is kept below what this trader charges for the same
    /// item.
    /// </summary>
    protected void FluctuateBuyPrice(string itemName, int minsPassed, int threshold, int minPrice, int maxPrice, int randomVariation)
    {
        if (minsPassed < threshold)
        {
            return;
        }

        for (int i = 0; i < itemsForBuy.Count; ++i)
        {
            if (itemsForBuy[i].Name == itemName)
            {
                // BuyPrices CANNOT be higher than Sell Prices.
                int sellPrice = maxPrice;
                // With no sale entry the fallback is maxPrice itself, so the ceiling becomes
                // maxPrice-1; with a sale price of 30 and maxPrice 37 it becomes 29. If several
                // sale entries match, the last one's price counts.
                foreach (VendorItem itemForSale in this.itemsForSale)
                {
                    if (itemForSale.ItemForSale.Name == itemName)
                    {
                        sellPrice = itemForSale.Price;
                    }
                }

                // maxPrice is reassigned, so a later matching buy entry in this loop sees the
                // lowered ceiling.
                maxPrice = Mathf.Min(maxPrice, sellPrice - 1);

                int pricePoint = itemsForBuy[i].Price;
                pricePoint += UnityEngine.Random.Range(-randomVariation, randomVariation);
                pricePoint = Mathf.Clamp(pricePoint, minPrice, maxPrice);

                itemsForBuy[i] = new ItemToBuy(
                    itemsForBuy[i].IconRef,
                    itemsForBuy[i].Name, 
                    itemsForBuy[i].Rarity, 
                    itemsForBuy[i].Quantity, 
                    pricePoint);
            }
        }
    }

    /// <summary>
    /// After threshold minutes, with probability chance, adds a random quantity of hard currency:
    /// onto the existing entry through ChangeQuantityOfItemForSale, or as a new entry at the given
    /// price.
    /// </summary>
    protected void SpawnHardCurrency(int minsPassed, int threshold, float chance, int minQuantity, int maxQuantity, int price)
    {
        if (minsPassed < threshold)
        {
            return;
        }

        if (UnityEngine.Random.Range(0.0f, 1.0f) <= chance)
        {
            // The integer upper bound is excluded, giving minQuantity to maxQuantity-1.
            int quant = UnityEngine.Random.Range(minQuantity, maxQuantity);

            // Does the trader already have it for sale? If so, just up the ante
            int currQuant = this.GetCurrentQuantityOfItemForSale(DesignConstants.HARD_CURRENCY_ITEM.Name);
            if (currQuant > 0)
            {
                this.ChangeQuantityOfItemForSale(DesignConstants.HARD_CURRENCY_ITEM.Name, quant);
            }
            else
            {
                // This branch adds directly without SaveState, so the new entry persists only when
                // a later save runs.
                itemsForSale.Add(new VendorItem(
                    new Item(DesignConstants.HARD_CURRENCY_ITEM.IconRef, 
                             DesignConstants.HARD_CURRENCY_ITEM.Type, 
                             DesignConstants.HARD_CURRENCY_ITEM.Name, 
                             DesignConstants.HARD_CURRENCY_ITEM.Description, 
                             DesignConstants.HARD_CURRENCY_ITEM.Rarity, 
                             quant),
                    price));
            }
        }
    }
    #endregion
    private void SantitizeItemsForSale()
    {
        itemsForSale = itemsForSale.Where(item => item.ItemForSale.Quantity > 0);
    }

}
