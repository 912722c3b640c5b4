/*
 * Saves and loads game state through a key-value backend, storing each list as a count key
 * followed by indexed keys such as "num_items", then "item0name" and "item1name". Save methods
 * read from InventoryDataManager, the achievement managers and scene singletons, and load methods
 * write back into them, using DesignConstants defaults when a key is absent. Every save method
 * except SaveTimesPlayed first checks IsSafeToSave, which defers to the FTUE controller, so during
 * the tutorial nothing else is written. Load methods make no such check.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Events;
/// <summary>
/// Value pair that LoadPlayerPosition returns.
/// </summary>
public struct PositionAndRotation {
    public readonly Quaternion Rotation;
    public readonly Vector3 Position;
    public PositionAndRotation(Vector3 pos, Quaternion rot) {
        Rotation = rot;
        Position = pos;
    }
}
public static class SaveDataStore {
    private static IDataBackend Database {
        get {
            // Read on every access, so each call uses whichever backend this build setting holds
            // at that moment.
            return BuildSettings.PERSISTENT_DATA_BACKEND;
        }
    }
    /// <summary>
    /// Writes every section, then reports through the callback, passing false for autosaves and
    /// true for manual saves. A null callback or silent=true suppresses only the message; the data
    /// is still written.
    /// </summary>
    public static void SavePlayerData(bool isAutosave, UnityAction<string, bool> makeSaveUIMessageAction, bool silent = false) {
        if(!IsSafeToSave()) {
            return;
        }
        // Each helper checks IsSafeToSave again, so it stays gated when called on its own.
        SavePlayerPosition();
        SaveInventory();
        SaveAchievements();
        SaveActiveScene();
        SaveUnlockedSolarSystems();
        SaveCurrentShip();
        SaveLastJumpTime();
        SaveFTUEState();
        if(makeSaveUIMessageAction is null || silent) {
            return;
        }
        if(isAutosave) {
            makeSaveUIMessageAction("Autosaved".Color(UIMessage.GREEN), false);
        } else {
            makeSaveUIMessageAction("Saved".Color(UIMessage.GREEN), true);
        }
    }
    public static void SaveDiscovered(string bodyName, bool discovered) {
        if(!IsSafeToSave()) {
            return;
        }
        // Lowercases the name and strips spaces, so "Blue Moon" becomes "bluemoondiscovered";
        // names that differ only in case or spacing share one key.
        Database.SetBool(bodyName.ToLower().Replace(" ", string.Empty) + "discovered", discovered);
    }
    public static bool LoadDiscovered(string bodyName) {
        return Database.GetBool(bodyName.ToLower().Replace(" ", string.Empty) + "discovered", false);
    }
    private static void SaveFTUEState() {
        if(!IsSafeToSave()) {
            return;
        }
        Database.SetString("ftue_state", GameController.Instance.FTUEController.GameState.ToString());
    }
    public static void LoadFTUEState() {
        // Enum.Parse throws if the stored text is not an FTUEState member name; an absent key uses
        // the default state's name.
        FTUEState loaded = (FTUEState)Enum.Parse(typeof(FTUEState), Database.GetString("ftue_state", FTUEController.DEFAULT_FTUE_STATE.ToString()));
        GameController.Instance.FTUEController.SetGameState(loaded, true);
    }
    private static void SaveCurrentShip() {
        if(!IsSafeToSave()) {
            return;
        }
        Database.SetString("current_ship", InventoryDataManager.EquippedShipReference);
    }
    public static void LoadCurrentShip() {
        // An absent key falls back to ship.sparrow, and the property setter then refreshes
        // PlayerShip, so PlayerShip.Instance must exist.
        InventoryDataManager.EquippedShipReference = Database.GetString("current_ship", "ship.sparrow");
        PlayerShip.Instance.SetThrusterType(PlayerShip.ThrusterType.RegularThrusters);
    }
    private static void SaveUnlockedSolarSystems() {
        if(!IsSafeToSave()) {
            return;
        }
        // Indexed keys beyond a smaller new count are left in the backend, but loads read only up
        // to the saved count.
        Database.SetInt("num_systems_unlocked", InventoryDataManager.SolarSystemsUnlocked.Count);
        for(int i = 0; i < InventoryDataManager.SolarSystemsUnlocked.Count; i++) {
            Database.SetString("sys_unlocked" + i, InventoryDataManager.SolarSystemsUnlocked[i]);
        }
    }
    public static void LoadUnlockedSolarSystems() {
        int numUnlocked = Database.GetInt("num_systems_unlocked", 0);
        // A count of 0, whether the key is absent or an empty list was saved, restores just the
        // initial system.
        if(numUnlocked == 0) {
            InventoryDataManager.SolarSystemsUnlocked = new List<string> {
                DesignConstants.INITIAL_SOLAR_SYSTEM
            };
            return;
        }
        InventoryDataManager.SolarSystemsUnlocked = new List<string>();
        for(int i = 0; i < numUnlocked; i++) {
            InventoryDataManager.SolarSystemsUnlocked.Add(Database.GetString("sys_unlocked" + i));
        }
    }
    private static void SaveInventory() {
        if(!IsSafeToSave()) {
            return;
        }
        Database.SetInt("currency", InventoryDataManager.Currency);
        Database.SetInt("hardcurrency", InventoryDataManager.HardCurrency);
        Database.SetInt("xp", InventoryDataManager.XP);
        Database.SetInt("level", InventoryDataManager.Level);
        Database.SetBool("initial_ship_granted", InventoryDataManager.InitialShipGranted);
        Database.SetInt("num_items", InventoryDataManager.Items.Count);
        for(int i = 0; i < InventoryDataManager.Items.Count; i++) {
            Database.SetString("item" + i + "iconref", InventoryDataManager.Items[i].IconRef);
            Database.SetString("item" + i + "name", InventoryDataManager.Items[i].Name);
            Database.SetString("item" + i + "descr", InventoryDataManager.Items[i].Description);
            Database.SetInt("item" + i + "rarity", (int)InventoryDataManager.Items[i].Rarity);
            Database.SetInt("item" + i + "type", (int)InventoryDataManager.Items[i].Type);
            Database.SetInt("item" + i + "quant", InventoryDataManager.Items[i].Quantity);
            // OriginalPurchasePrice is dereferenced, so every item must carry a Range; GrantItem
            // always gives new entries one.
            Database.SetInt("item" + i + "range_high", InventoryDataManager.Items[i].OriginalPurchasePrice.High);
            Database.SetInt("item" + i + "range_low", InventoryDataManager.Items[i].OriginalPurchasePrice.Low);
            List<string> origins = InventoryDataManager.Items[i].OriginSolarSystems;
            // A null origin list is saved as a count of 0, and on load a count of 0 leaves origins
            // null, so an empty list also comes back as null.
            int numOrigin = origins == null ? 0 : origins.Count;
            Database.SetInt("item" + i + "num_origin_solar_systems", numOrigin);
            for(int j = 0; j < numOrigin; j++) {
                Database.SetString("item" + i + "origin_system" + j, origins[j]);
            }
            Database.SetFloat("item" + i + "enchant_thrust", InventoryDataManager.Items[i].ShipEnchantThrustBonus);
            Database.SetInt("item" + i + "enchant_cargo", InventoryDataManager.Items[i].ShipEnchantCargoBonus);
        }
    }
    public static void LoadInventory() {
        // SetCurrency is used so that loading a balance over the threshold still advances the
        // millionaire achievement.
        InventoryDataManager.SetCurrency(Database.GetInt("currency", DesignConstants.INITIAL_CURRENCY));
        InventoryDataManager.SetHardCurrency(Database.GetInt("hardcurrency", DesignConstants.INITIAL_HARD_CURRENCY));
        InventoryDataManager.SetXP(Database.GetInt("xp", 0));
        InventoryDataManager.Level = Database.GetInt("level", 1);
        // The last jump time is restored here because LoadLastJumpTime is private.
        InventoryDataManager.LastJumpTime = LoadLastJumpTime();
        InventoryDataManager.InitialShipGranted = Database.GetBool("initial_ship_granted", false);
        InventoryDataManager.Items = new List<Item>();
        int numItems = Database.GetInt("num_items", 0);
        for(int i = 0; i < numItems; i++) {
            string iconRef = Database.GetString("item" + i + "iconref");
            string name = Database.GetString("item" + i + "name");
            string descr = Database.GetString("item" + i + "descr");
            // Missing keys cast to the enum member with value 0.
            Rarity rarity = (Rarity)Database.GetInt("item" + i + "rarity", 0);
            ItemType type = (ItemType)Database.GetInt("item" + i + "type", 0);
            int quantity = Database.GetInt("item" + i + "quant", 0);
            int high = Database.GetInt("item" + i + "range_high", 0);
            int low = Database.GetInt("item" + i + "range_low", 0);
            float shipThrustEnchant = Database.GetFloat("item" + i + "enchant_thrust");
            int shipCargoEnchant = Database.GetInt("item" + i + "enchant_cargo");
            List<string> origins = null;
            int numOrigin = Database.GetInt("item" + i + "num_origin_solar_systems", 0);
            for(int j = 0; j < numOrigin; j++) {
                if(origins is null) {
                    origins = new List<string>();
                }
                origins.Add(Database.GetString("item" + i + "origin_system" + j));
            }
            Item loaded = new Item(iconRef, type, name, descr, rarity, quantity, new Range(low, high), origins);
            // Enchant bonuses are applied after construction because the constructor does not take
            // them.
            loaded.SetShipEnchant(shipThrustEnchant, shipCargoEnchant);
            InventoryDataManager.Items.Add(loaded);
        }
    }
    public static void SaveAchievements() {
        if(!IsSafeToSave()) {
            return;
        }
        // AchievementsProgress must contain every reference in the table, or the indexer throws.
        foreach(string reference in AchievementDataTable.GetAllReferences()) {
            Database.SetInt("achievement_progress_" + reference, AchievementDataManager.AchievementsProgress[reference]);
        }
        // Each supporting list is written as a count plus indexed strings, and a null list reports
        // a count of 0, so no indexing happens.
        Database.SetInt("achievement_supporting_data_num_items_sold_profit", SupportingAchievementDataManager.NumDifferentItemTypesSoldAtAProfit);
        for(int i = 0; i < SupportingAchievementDataManager.NumDifferentItemTypesSoldAtAProfit; i++) {
            Database.SetString("achievement_supporting_data_item_sold_profit_" + i, SupportingAchievementDataManager.ItemTypesSoldAtAProfit[i]);
        }
        Database.SetInt("achievement_supporting_data_num_artifacts_looted_from", SupportingAchievementDataManager.NumDifferentArtifactsLootedFrom);
        for(int i = 0; i < SupportingAchievementDataManager.NumDifferentArtifactsLootedFrom; i++) {
            Database.SetString("achievement_supporting_data_artifacts_looted_from_" + i, SupportingAchievementDataManager.ArtifactsLootedFrom[i]);
        }
    }
    public static void LoadAchievements() {
        // Progress must be filled before the supporting lists are re-added below, because those
        // Add methods read progress through GetProgress.
        AchievementDataManager.AchievementsProgress = new Dictionary<string, int>();
        foreach(string reference in AchievementDataTable.GetAllReferences()) {
            AchievementDataManager.AchievementsProgress[reference] = Database.GetInt("achievement_progress_" + reference, 0);
        }
        int numTypesSoldAtProfit = Database.GetInt("achievement_supporting_data_num_items_sold_profit", 0);
        for(int i = 0; i < numTypesSoldAtProfit; i++) {
            string itemType = Database.GetString("achievement_supporting_data_item_sold_profit_" + i);
            // Re-adding goes through the manager's Add methods, which ignore entries while the
            // FTUE is incomplete and skip duplicates. The lists are never cleared first, so a
            // second load keeps the existing entries.
            SupportingAchievementDataManager.AddItemTypeSoldAtAProfit(itemType);
        }
        int numArtifactsLootedFrom = Database.GetInt("achievement_supporting_data_num_artifacts_looted_from", 0);
        for(int i = 0; i < numArtifactsLootedFrom; i++) {
            string reference = Database.GetString("achievement_supporting_data_artifacts_looted_from_" + i);
            SupportingAchievementDataManager.AddArtifactLootedFrom(reference);
        }
    }
    public static void SaveTimesPlayed(int times) {
        // This is the only save without the IsSafeToSave gate, so it is written even during the
        // FTUE.
        Database.SetInt("times_played", times);
    }
    public static int LoadTimesPlayed() {
        return Database.GetInt("times_played", 0);
    }
    private static void SaveActiveScene() {
        if(!IsSafeToSave()) {
            return;
        }
        Database.SetString("scene", LevelManager.Instance.CurrentSceneName);
    }
    public static string LoadSceneName() {
        return Database.GetString("scene", DesignConstants.INITIAL_SOLAR_SYSTEM);
    }
    private static void SavePlayerPosition() {
        if(!IsSafeToSave()) {
            return;
        }
        // Stores the combined PlayerPosition, so the floating-origin and banked parts are not kept
        // separately.
        Database.SetFloat("player_x", InventoryDataManager.PlayerPosition.x);
        Database.SetFloat("player_y", InventoryDataManager.PlayerPosition.y);
        Database.SetFloat("player_z", InventoryDataManager.PlayerPosition.z);
        Database.SetFloat("player_r_x", InventoryDataManager.PlayerRotation.x);
        Database.SetFloat("player_r_y", InventoryDataManager.PlayerRotation.y);
        Database.SetFloat("player_r_z", InventoryDataManager.PlayerRotation.z);
        Database.SetFloat("player_r_w", InventoryDataManager.PlayerRotation.w);
    }
    public static PositionAndRotation LoadPlayerPosition() {
        // Each component falls back to its initial value on its own, so a partly written save
        // mixes saved and default values.
        Vector3 pos = new Vector3 {
            x = Database.GetFloat("player_x", DesignConstants.INITIAL_POSITION.Position.x),
            y = Database.GetFloat("player_y", DesignConstants.INITIAL_POSITION.Position.y),
            z = Database.GetFloat("player_z", DesignConstants.INITIAL_POSITION.Position.z)
        };
        Quaternion rot = new Quaternion {
            x = Database.GetFloat("player_r_x", DesignConstants.INITIAL_POSITION.Rotation.x),
            y = Database.GetFloat("player_r_y", DesignConstants.INITIAL_POSITION.Rotation.y),
            z = Database.GetFloat("player_r_z", DesignConstants.INITIAL_POSITION.Rotation.z),
            w = Database.GetFloat("player_r_w", DesignConstants.INITIAL_POSITION.Rotation.w)
        };
        return new PositionAndRotation(pos, rot);
    }
    public static void SaveTraderItemsForSale(List<VendorItem> items, string reference) {
        if(!IsSafeToSave()) {
            return;
        }
        Database.SetInt("trader_sell" + reference + "num_items", items.Count);
        for(int i = 0; i < items.Count; i++) {
            Database.SetInt("trader_sell" + reference + "item" + i + "price", items[i].Price);
            Database.SetString("trader_sell" + reference + "item" + i + "iconref", items[i].ItemForSale.IconRef);
            Database.SetString("trader_sell" + reference + "item" + i + "name", items[i].ItemForSale.Name);
            Database.SetString("trader_sell" + reference + "item" + i + "descr", items[i].ItemForSale.Description);
            Database.SetInt("trader_sell" + reference + "item" + i + "quant", items[i].ItemForSale.Quantity);
            Database.SetInt("trader_sell" + reference + "item" + i + "rarity", (int)items[i].ItemForSale.Rarity);
            Database.SetInt("trader_sell" + reference + "item" + i + "type", (int)items[i].ItemForSale.Type);
            Database.SetInt("trader_sell" + reference + "item" + i + "range_high", items[i].ItemForSale.OriginalPurchasePrice.High);
            Database.SetInt("trader_sell" + reference + "item" + i + "range_low", items[i].ItemForSale.OriginalPurchasePrice.Low);
        }
    }
    public static List<VendorItem> LoadTraderItemsForSale(List<VendorItem> defaultItems, string reference) {
        int numItems = Database.GetInt("trader_sell" + reference + "num_items", -1);
        // The -1 sentinel tells a never-saved trader apart from one saved with no stock, which
        // loads as an empty list; unlocked systems have no such distinction.
        if(numItems == -1) {
            return defaultItems;
        }
        List<VendorItem> toRet = new List<VendorItem>();
        for(int i = 0; i < numItems; i++) {
            int price = Database.GetInt("trader_sell" + reference + "item" + i + "price");
            string iconRef = Database.GetString("trader_sell" + reference + "item" + i + "iconref");
            string name = Database.GetString("trader_sell" + reference + "item" + i + "name");
            string descr = Database.GetString("trader_sell" + reference + "item" + i + "descr");
            int quantity = Database.GetInt("trader_sell" + reference + "item" + i + "quant");
            Rarity rarity = (Rarity)Database.GetInt("trader_sell" + reference + "item" + i + "rarity");
            ItemType type = (ItemType)Database.GetInt("trader_sell" + reference + "item" + i + "type");
            int high = Database.GetInt("trader_sell" + reference + "item" + i + "range_high");
            int low = Database.GetInt("trader_sell" + reference + "item" + i + "range_low");
            // Trader stock is rebuilt with null origins, and no enchant values are saved or
            // restored for it.
            toRet.Add(new VendorItem(new Item(iconRef, type, name, descr, rarity, quantity, new Range(low, high), null), price));
        }
        return toRet;
    }
    public static void SaveTraderItemsForBuy(List<ItemToBuy> items, string reference) {
        if(!IsSafeToSave()) {
            return;
        }
        Database.SetInt("trader_buy" + reference + "num_items", items.Count);
        for(int i = 0; i < items.Count; i++) {
            Database.SetInt("trader_buy" + reference + "item" + i + "price", items[i].Price);
            Database.SetString("trader_buy" + reference + "item" + i + "iconref", items[i].IconRef);
            Database.SetString("trader_buy" + reference + "item" + i + "name", items[i].Name);
            Database.SetInt("trader_buy" + reference + "item" + i + "quant", items[i].Quantity);
            Database.SetInt("trader_buy" + reference + "item" + i + "rarity", (int)items[i].Rarity);
        }
    }
    public static List<ItemToBuy> LoadTraderItemsForBuy(List<ItemToBuy> defaultItems, string reference) {
        int numItems = Database.GetInt("trader_buy" + reference + "num_items", -1);
        if(numItems == -1) {
            return defaultItems;
        }
        List<ItemToBuy> toRet = new List<ItemToBuy>();
        for(int i = 0; i < numItems; i++) {
            int price = Database.GetInt("trader_buy" + reference + "item" + i + "price");
            string iconRef = Database.GetString("trader_buy" + reference + "item" + i + "iconref");
            string name = Database.GetString("trader_buy" + reference + "item" + i + "name");
            int quantity = Database.GetInt("trader_buy" + reference + "item" + i + "quant");
            Rarity rarity = (Rarity)Database.GetInt("trader_buy" + reference + "item" + i + "rarity");
            toRet.Add(new ItemToBuy(iconRef, name, rarity, quantity, price));
        }
        return toRet;
    }
    public static void SaveTraderTimeLastUpdated(long timeLastUpdated, string reference) {
        if(!IsSafeToSave()) {
            return;
        }
        // Stored as a string because millisecond timestamps exceed the int range that SetInt
        // holds.
        Database.SetString("trader" + reference + "time", timeLastUpdated.ToString());
    }
    public static long LoadTraderTimeLastUpdated(string reference) {
        // An absent key defaults to the current time, so a trader with no saved time counts as
        // just updated; Convert.ToInt64 throws on non-numeric text.
        return Convert.ToInt64(Database.GetString("trader" + reference + "time", Utilities.GetUnixTimeMillis().ToString()));
    }
    private static void SaveLastJumpTime() {
        if(!IsSafeToSave()) {
            return;
        }
        Database.SetString("last_jump_time", InventoryDataManager.LastJumpTime.ToString());
    }
    private static long LoadLastJumpTime() {
        // An absent key yields 0, the Unix epoch.
        return Convert.ToInt64(Database.GetString("last_jump_time", 0L.ToString()));
    }
    private static bool IsSafeToSave() {
        // Requires GameController.Instance and its FTUE controller to exist whenever any save
        // method runs.
        return GameController.Instance.FTUEController.IsSafeToSaveGame();
    }
}
