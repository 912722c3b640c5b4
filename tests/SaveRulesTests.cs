/*
 * Checks the save and cargo rules directly through the data stores, with little use of the UI. A
 * fresh save loads the design defaults. A save, followed by clearing in-memory state and loading
 * again, restores every field. The tutorial controller reports which steps refuse saving, and
 * granting or removing items keeps stacks and the cargo count consistent. EnterGame boots the
 * device and taps start, so loads happen with the game running. The GameTest base gives each test
 * its own preferences file, so saved values do not carry over between tests.
 */
using System.Collections.Generic;
using System.Linq;
using StarlaneHost;
using UnityEngine;
using Xunit;

/// <summary>The rules saving and the cargo hold rest on: save round trips, when saving is allowed, item stacks.</summary>
public class SaveRulesTests : GameTest
{
    /// <summary>
    /// Boots the title, taps start and steps the engine once, so the game has started before any
    /// load is checked.
    /// </summary>
    static void EnterGame()
    {
        Device.Boot().Tap("StartButton");
        Engine.Step();
    }

    [Fact]
    public void Nothing_saved_loads_the_defaults()
    {
        EnterGame();
        var position = SaveDataStore.LoadPlayerPosition();
        // With nothing saved, the loaded position and rotation must equal the design's initial
        // pose.
        Assert.Equal(DesignConstants.INITIAL_POSITION.Position, position.Position);
        Assert.Equal(DesignConstants.INITIAL_POSITION.Rotation, position.Rotation);
        Assert.Equal(new List<string> { DesignConstants.INITIAL_SOLAR_SYSTEM }, InventoryDataManager.SolarSystemsUnlocked);
        Assert.Equal(DesignConstants.INITIAL_CURRENCY, InventoryDataManager.Currency);
        Assert.Equal(DesignConstants.INITIAL_SOLAR_SYSTEM, SaveDataStore.LoadSceneName());
        var defaults = new List<VendorItem> { new VendorItem(new Item("ice", ItemType.Commodity, "Ice", ""), 5) };
        // Assert.Same rather than Equal: with no saved stock for this trader, the loader must
        // return the very list passed as defaults.
        Assert.Same(defaults, SaveDataStore.LoadTraderItemsForSale(defaults, "taranis"));
    }

    [Fact]
    public void Inventory_position_unlocked_systems_and_trader_stock_survive_a_save()
    {
        EnterGame();
        InventoryDataManager.SetCurrency(1234);
        // One item carrying rarity, quantity, a purchase price range and an origin system, so
        // every saved item field is exercised by the round trip.
        InventoryDataManager.Items = new List<Item> { new Item("oil", ItemType.Commodity, "Oil", "Fuel", Rarity.Rare, 7, new Range(20, 31), new List<string> { "SolarSystem2" }) };
        InventoryDataManager.Items[0].SetShipEnchant(0.5f, 40);
        InventoryDataManager.SolarSystemsUnlocked = new List<string> { "SolarSystem1", "SolarSystem3" };
        // Banked and floating-origin positions are saved separately, and the loaded position is
        // their sum: (1000,0,-500) plus (12,3,4) gives the (1012,3,-496) asserted below.
        InventoryDataManager.BankedPlayerPosition = new Vector3(1000, 0, -500);
        InventoryDataManager.FloatingOriginPlayerPosition = new Vector3(12, 3, 4);
        InventoryDataManager.PlayerRotation = new Quaternion(0, 0.6f, 0, 0.8f);
        SaveDataStore.SavePlayerData(true, null);
        // An empty stock list is saved for one trader, so the load below can show that an empty
        // save wins over non-empty defaults.
        SaveDataStore.SaveTraderItemsForSale(new List<VendorItem>(), "kipu");
        SaveDataStore.SaveTraderItemsForBuy(new List<ItemToBuy> { new ItemToBuy("water", "Water", Rarity.Common, 9, 32) }, "taranis");

        // The description is read back from the item rather than taken from the constructor
        // argument, so the assert holds whatever the Description property yields.
        var description = InventoryDataManager.Items[0].Description;
        // Nulling the in-memory lists proves that the values asserted below came from the load and
        // not from leftover state.
        InventoryDataManager.Items = null;
        InventoryDataManager.SolarSystemsUnlocked = null;
        SaveDataStore.LoadInventory();
        SaveDataStore.LoadUnlockedSolarSystems();
        var oil = InventoryDataManager.Items.Single();
        Assert.Equal(1234, InventoryDataManager.Currency);
        Assert.Equal(("oil", "Oil", description, Rarity.Rare, 7), (oil.IconRef, oil.Name, oil.Description, oil.Rarity, oil.Quantity));
        Assert.Equal((20, 31), (oil.OriginalPurchasePrice.Low, oil.OriginalPurchasePrice.High));
        Assert.Equal(new List<string> { "SolarSystem2" }, oil.OriginSolarSystems);
        Assert.Equal((0.5f, 40), (oil.ShipEnchantThrustBonus, oil.ShipEnchantCargoBonus));
        Assert.Equal(new List<string> { "SolarSystem1", "SolarSystem3" }, InventoryDataManager.SolarSystemsUnlocked);
        var position = SaveDataStore.LoadPlayerPosition();
        Assert.Equal(new Vector3(1012, 3, -496), position.Position);
        Assert.Equal(new Quaternion(0, 0.6f, 0, 0.8f), position.Rotation);
        Assert.Empty(SaveDataStore.LoadTraderItemsForSale(new List<VendorItem> { new VendorItem(new Item("ice", ItemType.Commodity, "Ice", ""), 5) }, "kipu"));
        var water = SaveDataStore.LoadTraderItemsForBuy(new List<ItemToBuy>(), "taranis").Single();
        Assert.Equal(("water", "Water", 9, 32), (water.IconRef, water.Name, water.Quantity, water.Price));
    }

    [Fact]
    public void Saving_is_held_off_only_in_the_tutorials_trade_steps()
    {
        var ftue = new GameObject("FTUEController").AddComponent<FTUEController>();
        // The four steps in which saving must be refused; every other value of the enum must allow
        // it.
        var unsafeStates = new[] { FTUEState.TradeSell, FTUEState.TradeBuy, FTUEState.TradeFinish, FTUEState.AlmostDone };
        foreach (FTUEState state in System.Enum.GetValues(typeof(FTUEState)))
        {
            // The controller's currentState is written directly, so no tutorial has to be played
            // to reach each step.
            SceneKit.Set(ftue, "currentState", state);
            Assert.Equal(!unsafeStates.Contains(state), ftue.IsSafeToSaveGame());
        }
    }

    [Fact]
    public void Items_stack_by_name_are_removed_only_when_held_and_only_commodities_fill_the_hold()
    {
        // A ship already held shows that stacking matches by name, leaves other items alone, and
        // that ships take no cargo space.
        InventoryDataManager.Items = new List<Item> { new Item("ship.sparrow", ItemType.Ship, "Robin MK1", "") };
        var sand = new Item("sand", ItemType.Commodity, "Sand", "");
        // Two grants of the same goods at different prices merge into one stack of 15, whose range
        // widens to 26-30, the lower and higher of the two prices.
        InventoryDataManager.GrantItem(sand, 10, 26);
        InventoryDataManager.GrantItem(sand, 5, 30);
        var stack = InventoryDataManager.Items.Single(item => item.Name == "Sand");
        Assert.Equal(2, InventoryDataManager.Items.Count);
        Assert.Equal((15, 26, 30), (stack.Quantity, stack.OriginalPurchasePrice.Low, stack.OriginalPurchasePrice.High));
        // CargoCount is 15, not 16: the ship in the list adds nothing to the hold.
        Assert.Equal(15, InventoryDataManager.CargoCount);

        // Asking for 16 of the 15 held fails and leaves the stack untouched.
        Assert.False(InventoryDataManager.RemoveItem("Sand", 16));
        Assert.Equal(15, InventoryDataManager.GetQuantityOfItemOwned("Sand"));
        Assert.True(InventoryDataManager.RemoveItem("Sand", 4));
        Assert.Equal(11, InventoryDataManager.CargoCount);
        // Removing the exact remainder deletes the stack from the list instead of leaving it at
        // zero.
        Assert.True(InventoryDataManager.RemoveItem("Sand", 11));
        Assert.DoesNotContain(InventoryDataManager.Items, item => item.Name == "Sand");
        Assert.Equal(0, InventoryDataManager.CargoCount);
    }
}
