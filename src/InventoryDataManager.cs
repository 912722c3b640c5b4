/*
 * Holds the player's live state as static properties: position and rotation, currency, XP and
 * level, owned items, unlocked solar systems, equipped ship and last jump time. SaveDataStore
 * reads this state and writes it back. Items and SolarSystemsUnlocked stay null until
 * SaveDataStore's load methods assign them, so queries that read them need loading first.
 * GrantItem first passes each item to ProcessItemOnObtain, which can consume it or advance
 * achievements, and then merges it into Items by name. GrantXP and UnlockSolarSystem save at once;
 * the other mutators leave saving to a later SavePlayerData.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;
public static class InventoryDataManager {
    /// <summary>
    /// Backing field so the property setter can refresh the player ship on every change.
    /// </summary>
    private static string equippedShipReference;
    public static Vector3 FloatingOriginPlayerPosition {
        get;
        set;
    }
    public static Vector3 BankedPlayerPosition {
        get;
        set;
    }
    public static Quaternion PlayerRotation {
        get;
        set;
    }
    /// <summary>
    /// Combines the floating-origin offset with the banked offset, e.g. (10,0,0) + (1000,0,0) gives
    /// (1010,0,0), which is the value SavePlayerPosition writes.
    /// </summary>
    public static Vector3 PlayerPosition {
        get {
            return FloatingOriginPlayerPosition + BankedPlayerPosition;
        }
    }
    public static bool InitialShipGranted {
        get;
        set;
    }
    public static List<Item> Items {
        get;
        set;
    }
    public static List<string> SolarSystemsUnlocked {
        get;
        set;
    }
    public static long LastJumpTime {
        get;
        set;
    }
    public static string EquippedShipReference {
        get {
            return equippedShipReference;
        }
        set {
            equippedShipReference = value;
            // Runs on every assignment, including the one in SaveDataStore.LoadCurrentShip, so
            // PlayerShip.Instance must already exist.
            PlayerShip.Instance.UpdateShipData();
        }
    }
    /// <summary>
    /// Only commodity quantities count toward cargo; ships and every other type are skipped.
    /// </summary>
    public static int CargoCount {
        get {
            int cargoCount = 0;
            foreach(Item item in Items) {
                if(item.Type != ItemType.Commodity) {
                    continue;
                }
                cargoCount += item.Quantity;
            }
            return cargoCount;
        }
    }
    public static int CargoCapacity {
        get {
            // Needs EquippedShipReference set to a reference the ship table knows.
            return ShipDataTable.Get(EquippedShipReference).GetPlayerCargoCapacity();
        }
    }
    public static int Currency {
        get;
        private set;
    }
    public static int HardCurrency {
        get;
        private set;
    }
    public static int XP {
        get;
        private set;
    }
    public static int XPForNextLevel {
        get {
            // Read fresh each time, so inside GrantXP's loop the threshold rises as Level
            // increments.
            return DesignConstants.BASE_LEVEL_SCALE + (int)Mathf.Pow((Level + 1) * DesignConstants.LEVEL_SCALE, DesignConstants.LEVEL_CURVE);
        }
    }
    public static int Level {
        get;
        set;
    }
    public static void SetCurrency(int newAmt) {
        Currency = newAmt;
        // The check follows the assignment, so loading a saved balance above one million also
        // reports the achievement.
        if(Currency > 1000000) {
            AchievementsHelper.AddProgress("actual_millionaire", 1);
        }
    }
    public static void SetHardCurrency(int newAmt) {
        HardCurrency = newAmt;
    }
    public static void ChangeCurrency(int delta) {
        // Only gains feed the lifetime total; spending never lowers it.
        if(delta > 0) {
            AchievementsHelper.AddProgress("lifetime_millionaire", delta);
        }
        Currency += delta;
        if(Currency > 1000000) {
            AchievementsHelper.AddProgress("actual_millionaire", 1);
        }
    }
    public static void ChangeHardCurrency(int delta) {
        HardCurrency += delta;
    }
    public static void SetXP(int newAmt) {
        XP = newAmt;
    }
    /// <summary>
    /// Leftover XP above the threshold carries into the next level, and each level gained awards
    /// hard currency. With a threshold of 100 and XP reaching 250, the first pass leaves 150 and
    /// raises Level; the loop repeats only if 150 exceeds the new, higher threshold. The comparison
    /// is strict, so XP exactly equal to the threshold does not level up. The method saves whether
    /// or not a level was gained.
    /// </summary>
    public static bool GrantXP(int xp) {
        bool leveledUp = false;
        XP += xp;
        if(XP > XPForNextLevel) {
            while(XP > XPForNextLevel) {
                int leftover = XP - XPForNextLevel;
                XP = leftover;
                Level++;
                ChangeHardCurrency(DesignConstants.HARD_CURRENCY_REWARD_FOR_LEVEL_UP);
            }
            leveledUp = true;
        }
        SaveDataStore.SavePlayerData(true, GameController.Instance.MakeSaveUIMessage);
        if(leveledUp) {
            ZalviDex.Log("LevelUp", PairFactory.Make<string, object>("level", Level), PairFactory.Make<string, object>("currency", Currency));
        }
        return leveledUp;
    }
    public static void SetLastJumpTimeToNow() {
        LastJumpTime = Utilities.GetUnixTimeMillis();
    }
    public static TimeSpan GetTimeSinceLastJump() {
        // Elapsed milliseconds since the stored jump time; a never-saved time of 0 makes this span
        // from the Unix epoch.
        return Utilities.TimeSpanFromMillis(Utilities.GetUnixTimeMillis() - LastJumpTime);
    }
    public static void UnlockSolarSystem(string reference, int cost) {
        SolarSystemsUnlocked.Add(reference);
        ChangeHardCurrency(-cost);
        SaveDataStore.SavePlayerData(true, GameController.Instance.MakeSaveUIMessage);
        ZalviDex.Log("UnlockSolarSystem", PairFactory.Make<string, object>("reference", reference));
    }
    public static bool HasUnlockedSolarSystem(string reference) {
        return SolarSystemsUnlocked.Contains(reference);
    }
    /// <summary>
    /// Unlike the other lookups, this one matches on IconRef rather than Name; it returns the first
    /// match or null.
    /// </summary>
    public static Item OwnedItemFromReference(string reference) {
        foreach(Item item in Items) {
            if(item.IconRef == reference) {
                return item;
            }
        }
        return null;
    }
    /// <summary>
    /// Stacks onto an existing entry with the same Name, otherwise adds a new one. A null
    /// gameController means no origin system is recorded, and a new entry then gets null origins,
    /// which GetOriginSolarSystemsForOwnedItem and SaveInventory both handle.
    /// </summary>
    public static void GrantItem(Item item, int quantity, int purchasePrice = 0, GameController gameController = null) {
        ItemProcessResult res = ProcessItemOnObtain(item, quantity, gameController);
        // Consumed items such as hard currency never reach inventory.
        if(res == ItemProcessResult.ItemConsumed) {
            return;
        }
        foreach(Item inv in Items) {
            if(inv.Name == item.Name) {
                inv.Quantity += quantity;
                // The default price of 0 passes this test, so free grants also feed the price
                // range; only negative prices are skipped.
                if(purchasePrice >= 0) {
                    inv.OriginalPurchasePrice.AddValue(purchasePrice);
                }
                if(gameController != null && !inv.OriginSolarSystems.Contains(gameController.CurrentScene)) {
                    inv.OriginSolarSystems.Add(gameController.CurrentScene);
                }
                return;
            }
        }
        // Builds a new Item from the template's fields, so the caller's object is not stored in
        // Items.
        Item newItem = new Item(item.IconRef, item.Type, item.Name, item.Description, item.Rarity, quantity, new Range(purchasePrice), gameController == null ? null : new List<string> {
            gameController.CurrentScene
        });
        Items.Add(newItem);
    }
    /// <summary>
    /// Only the first entry with a matching name is checked. Asking for more than is owned returns
    /// false and leaves the stack unchanged, and asking for exactly the owned amount removes the
    /// entry.
    /// </summary>
    public static bool RemoveItem(string itemName, int quantity) {
        foreach(Item inv in Items) {
            if(inv.Name == itemName) {
                if(inv.Quantity > quantity) {
                    inv.Quantity -= quantity;
                    return true;
                } else if(inv.Quantity == quantity) {
                    // Returning right after Remove keeps the foreach from advancing over the
                    // changed list, which would throw.
                    Items.Remove(inv);
                    return true;
                }
                break;
            }
        }
        return false;
    }
    public static bool OwnsAtLeastOneOf(List<string> itemNames) {
        foreach(Item item in Items) {
            if(itemNames.Contains(item.Name)) {
                return true;
            }
        }
        return false;
    }
    public static int GetQuantityOfItemOwned(string itemName) {
        foreach(Item item in Items) {
            if(item.Name == itemName) {
                return item.Quantity;
            }
        }
        return 0;
    }
    public static Range GetOriginalPurchasePriceForOwnedItem(string itemName) {
        foreach(Item item in Items) {
            if(item.Name == itemName) {
                return item.OriginalPurchasePrice;
            }
        }
        // Returns null when the item is not owned, whereas the origin lookup below returns an
        // empty list.
        return null;
    }
    public static List<string> GetOriginSolarSystemsForOwnedItem(string itemName) {
        foreach(Item item in Items) {
            if(item.Name == itemName) {
                return item.OriginSolarSystems ?? new List<string>();
            }
        }
        return new List<string>();
    }
    public static int GetNumberOfShipsOwned() {
        return Items.Where(item => item.Type == ItemType.Ship).Count;
    }
    private enum ItemProcessResult {
        ItemConsumed,
        ItemNotConsumed
    }
    /// <summary>
    /// Runs before the item is added, so every ship count below reflects inventory as it was before
    /// this grant.
    /// </summary>
    private static ItemProcessResult ProcessItemOnObtain(Item item, int quantity, GameController gameController = null) {
        switch(item.Type) {
            case ItemType.HardCurrency:
                ChangeHardCurrency(quantity);
                return ItemProcessResult.ItemConsumed;
            case ItemType.Commodity:
                return ItemProcessResult.ItemNotConsumed;
            case ItemType.Ship:
                if(item.IconRef == "ship.ufo") {
                    AchievementsHelper.AddProgress("ufo_purchase", 1);
                }
                ShipData shipData = ShipDataTable.Get(item.IconRef);
                if(shipData != null && shipData.Class == ShipData.ClassType.A) {
                    AchievementsHelper.AddProgress("a_class_ship_purchase", 1);
                }
                // Compares against TotalShips - 1 because the new ship is not in Items yet; with 8
                // ships in the table, owning 7 when the 8th arrives triggers it.
                if(Items.Where(itm => itm.Type == ItemType.Ship).Count == ShipDataTable.TotalShips - 1) {
                    AchievementsHelper.AddProgress("own_all_ships", 1);
                }
                // Fires only when exactly one ship was already owned, a controller was passed and
                // the new ship is not ship.sparrow; grants made without a controller skip the
                // modal and sound.
                if(GetNumberOfShipsOwned() == 1 && gameController != null && item.IconRef != "ship.sparrow") {
                    AudioManager.Instance.PlaySFX(SFX.Jingle, true);
                    AchievementsHelper.AddProgress("first_ship_purchase", 1);
                    gameController.SubviewController.ShowGenericModal("New ship", "Congratulations on your first ship purchase! Visit the <color=" + UIMessage.GREEN + ">SHIPS</color> menu to equip it.");
                }
                if(item.IconRef != "ship.sparrow") {
                    ZalviDex.Log("ShipObtain", PairFactory.Make<string, object>("name", item.Name));
                }
                return ItemProcessResult.ItemNotConsumed;
        }
        return ItemProcessResult.ItemNotConsumed;
    }
}
