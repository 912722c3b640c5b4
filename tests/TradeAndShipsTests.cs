/*
 * Plays trading, scavenging, enchanting, the inventory pages and the ships view on the simulated
 * device, each from a save staged in preferences. Own writes an item list under the keys the
 * game's save uses, and Goods builds plain common commodities. StartAt marks the tutorial done,
 * sets the scene and position, relaunches and taps START. When the position sits at a body's
 * landing distance, it then waits for the trade view. Between stops, SaveAndExit returns to the
 * title, so the next StartAt begins from what was saved.
 */
using System.Linq;
using StarlaneHost;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Trading, enchanting, the inventory and the ships view, from a save after the tutorial, as a player plays them.</summary>
public class TradeAndShipsTests : HostTest
{
    /// <summary>The save's goods and ships, under the keys the game writes them with.</summary>
    static void Own(params Item[] items)
    {
        // The count tells the loader how many slots to read. Each slot's fields are keyed by item,
        // the index and a suffix, so the first name is item0name.
        PlayerPrefs.SetInt("num_items", items.Length);
        for (int i = 0; i < items.Length; i++)
        {
            var key = "item" + i;
            PlayerPrefs.SetString(key + "iconref", items[i].IconRef);
            PlayerPrefs.SetString(key + "name", items[i].Name);
            PlayerPrefs.SetString(key + "descr", items[i].Description);
            PlayerPrefs.SetInt(key + "type", (int)items[i].Type);
            PlayerPrefs.SetInt(key + "rarity", (int)items[i].Rarity);
            PlayerPrefs.SetInt(key + "quant", items[i].Quantity);
            PlayerPrefs.SetInt(key + "range_low", items[i].OriginalPurchasePrice.Low);
            PlayerPrefs.SetInt(key + "range_high", items[i].OriginalPurchasePrice.High);
        }
    }

    /// <summary>
    /// Uses the lowercased name as the icon reference and low and high as the purchase price range,
    /// which is 0-0 unless given.
    /// </summary>
    static Item Goods(string name, int quantity, int low = 0, int high = 0) { return new Item(name.ToLower(), ItemType.Commodity, name, "", Rarity.Common, quantity, new Range(low, high)); }

    /// <summary>Opens the save in a scene at a position; just outside a body's landing distance, the ship lands.</summary>
    void StartAt(string scene, float x, float y, float z, bool land = true)
    {
        PlayerPrefs.SetString("ftue_state", "Done");
        PlayerPrefs.SetString("scene", scene);
        PlayerPrefs.SetFloat("player_x", x);
        PlayerPrefs.SetFloat("player_y", y);
        PlayerPrefs.SetFloat("player_z", z);
        Restart();
        Device.Tap("StartButton");
        // Polls every half second until the trade view opens, for up to 10 seconds when landing
        // and 2 seconds otherwise.
        for (int i = 0; i < (land ? 20 : 4) && Device.Find("TradeView") == null; i++) Device.Wait(0.5f);
    }

    void Shows(params string[] texts)
    {
        var screen = Screen();
        foreach (var text in texts) Assert.Contains(text, screen);
    }

    void SaveAndExit()
    {
        Device.Tap("HUD/MenuButton");
        Device.Tap("SaveAndExitButton");
        Device.Wait(1);
    }

    [Fact]
    public void J10_land_buy_refuse_scavenge_sell_with_profit_nothing_on_uninhabited_stock_over_time_and_saved()
    {
        // 6000 credits, with the ship placed just outside Delphin so it lands and the trade view
        // opens.
        PlayerPrefs.SetInt("currency", 6000);
        StartAt("SolarSystem1", 900000, 0, -1000242);
        // A ship row shows the ship's item-type badge, a commodity row none.
        Shows("Content/NameText: DELPHIN", "DescriptionText: Delphin is a planet", "FlavorText: \"We are in need of many supplies!\"",
            "Item0/QuantityText: 1 / 600", "Item0/BuyButton  \"BUY 26\"", "ItemList0/Item2/itemTypeIcon: <ItemTypeIcons/ship>");
        Assert.DoesNotContain("Item0/itemTypeIcon", Screen());

        // Buying the ship row raises a congratulation modal, which is closed before the goods rows
        // are used.
        Device.Tap("ItemList0/Item2/BuyButton");
        Shows("Congratulations on your first ship purchase!");
        Device.Tap("GenericModal/Content/CloseButton");
        // From the selector's starting 1, Incr, Incr, Decr picks 2, so the stock drops from 600 to
        // the 598 shown below.
        foreach (var button in new[] { "Incr", "Incr", "Decr", "Buy" }) Device.Tap("ItemList0/Item0/" + button + "Button");
        // Holding + for a second raises the second row's amount before it is bought. Together the
        // buys leave 6 in the hold and 2,648 credits.
        Device.Hold("ItemList0/Item1/IncrButton");
        Device.Wait(1);
        Device.Release("ItemList0/Item1/IncrButton");
        Device.Tap("ItemList0/Item1/BuyButton");
        Shows("CREDITS: <color=#FFA500>2,648</color>", "CAPACITY: <color=#00FF00>6 / 80</color>", "Item0/QuantityText: 1 / 598", "Item1/NameText: Scroll of Holding");
        Assert.False(Device.Find("ItemList0/Item1/BuyButton").GetComponent<Button>().interactable);

        // Held, + steps faster, past the hold's room (74) in four seconds; that buy is refused.
        Device.Hold("ItemList0/Item0/IncrButton");
        Device.Wait(4);
        Device.Release("ItemList0/Item0/IncrButton");
        // The chosen amount is parsed from the dump's chosen-over-stock text. It must exceed 74,
        // the hold's free room of 80 minus 6.
        Assert.True(int.Parse(Device.Screen("ItemList0/Item0/QuantityText").Split(": ")[1].Split(" / ")[0]) > 74);
        Device.Tap("ItemList0/Item0/BuyButton");
        Shows("GenericModal/title: TOO MUCH CARGO");
        Device.Tap("GenericModal/Content/CloseButton");
        // The refused buy leaves the credits unchanged.
        Assert.Equal(2648, InventoryDataManager.Currency);
        Device.Tap("TradeView/Content/CloseButton");
        // After closing the view, the ship must be more than 40 units from Delphin before saving.
        Assert.True(Object.FindObjectsOfType<CelestialBody>().Single(b => b.name == "Delphin").DistanceToPlayer > 40);
        SaveAndExit();

        StartAt("SolarSystem1", 1010000, 1000, -640003);
        Shows("NameText: OLD SATELLITE", "ScavengeTab: SCAVENGE");
        Device.Tap("ItemList0/Item0/BuyButton");
        // At the old satellite the first scavenge row costs nothing: credits stay at 2,648 and the
        // hold gains one item over the 6 bought.
        Assert.Equal((2648, 1), (InventoryDataManager.Currency, InventoryDataManager.CargoCount - 6));
        Assert.Contains("oldsatellite", SupportingAchievementDataManager.ArtifactsLootedFrom);
        Device.Tap("TradeView/Content/CloseButton");
        SaveAndExit();

        StartAt("SolarSystem1", 1200000, -10000, -900182);
        // At an uninhabited body the view shows no item list at all.
        Shows("AlignmentTextUninhabited: <COLOR=#FFA500>UNINHABITED</COLOR>", "NothingToTrade: NOTHING TO TRADE");
        Assert.DoesNotContain("ItemList", Screen());

        // Back at Delphin much later: the bought ship is still gone, Technology is back in stock.
        try
        {
            // A huge timescale makes the trader's stock act as if much time had passed. The
            // finally block resets the static override even if starting fails.
            TradingEntity.OverrideTimescale = 1000000;
            StartAt("SolarSystem1", 900000, 0, -1000242);
        }
        finally { TradingEntity.OverrideTimescale = 1; }
        Shows("NameText: Technology");
        Assert.DoesNotContain("UFO", Screen());
        Device.Tap("SellTab");
        Shows("ItemList1/Item0/NameText: Scrap Metal");
        // Selling scrap metal raises credits above 2,648, records the item as sold at a profit and
        // logs the first_sale achievement.
        Device.Tap("ItemList1/Item0/GenericAndSellButton");
        Assert.True(InventoryDataManager.Currency > 2648);
        Assert.Contains("Scrap Metal", SupportingAchievementDataManager.ItemTypesSoldAtAProfit);
        Assert.Contains(Log, line => line.Contains("AchievementComplete") && line.Contains("first_sale"));
    }

    [Fact]
    public void J11_enchanting_at_Eos_raises_the_ships_cargo_and_thrust_on_the_ships_view()
    {
        // The enchanting body's system is marked discovered, and the save holds one Scroll of
        // Holding and two Scroll of Agility.
        PlayerPrefs.SetInt("solarsystem3discovered", 1);
        Own(Goods("Scroll of Holding", 1), Goods("Scroll of Agility", 2));
        StartAt("SolarSystem3", 2800000, 300000, 199758);
        Device.Tap("EnchantTab");
        Shows("Item0/NameText: +40 Cargo Space", "Item1/DescriptionText: Permanently enchant <color=#FFFFFF>Robin MK1</color>");
        Assert.DoesNotContain("itemTypeIcon", Screen());
        // Three + taps raise the thrust row's shown bonus to +1.0x before it is enchanted.
        for (int i = 0; i < 3; i++) Device.Tap("ItemList0/Item1/IncrButton");
        Shows("Item1/NameText: +1.0x Thrust");
        Device.Tap("ItemList0/Item1/EnchantButton");
        Device.Tap("ItemList0/Item0/EnchantButton");
        Assert.False(Device.Find("ItemList0/Item0/EnchantButton").GetComponent<Button>().interactable);

        Device.Tap("TradeView/Content/MenuButton");
        Device.Tap("ShipsButton");
        // The ships view shows base figures in grey and enchant bonuses in purple: 1.0x thrust
        // plus 1.0x, and 80 cargo plus 40.
        Shows("THRUST: <color=#808080>1.0x</color><color=#FF00E2> +1.0x</color>", "CARGO HOLD CAPACITY: <color=#808080>80</color><color=#FF00E2> +40</color>");
    }

    [Fact]
    public void J12_inventory_pages_through_goods_with_their_price_ranges_and_jettisons_on_confirm()
    {
        // Seven goods fill two pages of two lists of three each, so Moon Rocks alone lands on the
        // second page.
        Own(Goods("Water", 2), Goods("Ice", 2, 24, 26), Goods("Sand", 2), Goods("Oil", 2), Goods("Food", 2), Goods("Slime", 2), Goods("Moon Rocks", 3));
        // With land false the start position is away from any body, so StartAt waits only briefly
        // for a trade view.
        StartAt("SolarSystem1", 500000, 0, 0, false);
        Device.Tap("MenuButton");
        Device.Tap("InventoryButton");
        Shows("Item1/DescriptionText: You have <color=#FFA500>2</color>\nBought for: <color=#FFA500>24</color> - <color=#FFA500>26</color> ea.", "ItemList1/Item2/NameText: Slime");
        Assert.DoesNotContain("Moon Rocks", Screen());
        Device.Tap("NextPageButton");
        Shows("ItemList0/Item0/NameText: Moon Rocks");
        Assert.DoesNotContain("Item1/NameText", Screen());

        // From 1, two Incr taps pick all 3 Moon Rocks. The jettison asks for confirmation and then
        // removes the whole stack.
        foreach (var button in new[] { "IncrButton", "IncrButton", "GenericAndSellButton" }) Device.Tap("ItemList0/Item0/" + button);
        Shows("Are you sure you want to jettison 3 of this item?");
        Device.Tap("ConfirmButton");
        Assert.Equal(0, InventoryDataManager.GetQuantityOfItemOwned("Moon Rocks"));
        Device.Tap("PrevPageButton");
        Shows("ItemList0/Item0/NameText: Water");
        // Back on the first page there is no next-page button, since the emptied second page is
        // gone.
        Assert.DoesNotContain("NextPageButton", Screen());
    }

    [Fact]
    public void J13_ships_view_equips_another_ship_flown_at_once_and_refuses_one_too_small_for_the_cargo()
    {
        var ufo = ShipDataTable.Get("ship.ufo");
        var parrot = ShipDataTable.Get("ship.parrot");
        // The UFO is equipped, and the 100 ice are more than the Robin's 80-slot hold can take.
        PlayerPrefs.SetString("current_ship", ufo.Reference);
        Own(ufo.Item, parrot.Item, Goods("Ice", 100));
        StartAt("SolarSystem1", 500000, 0, 0, false);
        Device.Tap("MenuButton");
        Device.Tap("ShipsButton");
        Shows("CURRENT SHIP: <COLOR=#FFFFFF>UFO U-144</COLOR>", "THRUST: <color=#808080>0.7x</color>", "DECELERATION ABILITY: <color=#808080>0.8x</color>",
            "ItemList1/Item0/NameText: Robin MK1", "ItemList1/Item0/itemTypeIcon: <ItemTypeIcons/ship>");

        // Choosing the Robin is refused with a modal giving both numbers, and the UFO stays
        // equipped.
        Device.Tap("ItemList1/Item0/GenericAndSellButton");
        Shows("You have <color=#FFA500>100</color> items in your cargo hold, but <COLOR=#FFFFFF>ROBIN MK1</COLOR> can only fit <color=#FF002F>80</color>");
        Device.Tap("GenericModal/Content/CloseButton");
        Assert.Equal(ufo.Reference, InventoryDataManager.EquippedShipReference);

        // The parrot takes the cargo, so it becomes current at once and its 1.8x thrust shows in
        // green.
        Device.Tap("ItemList0/Item1/GenericAndSellButton");
        Shows("CURRENT SHIP: " + parrot.Item.GetColoredName(), "THRUST: <color=#00E31E>1.8x</color>");
        // The ship flown at once: its model, and the regular gear's thrust with the parrot's multiplier.
        Assert.NotNull(Device.Find("ShipGeometryParrot"));
        // The expected value is 0.7 times the parrot's multiplier, checked to four places; with
        // the 1.8x shown above that would be 1.26.
        Assert.Equal(0.7f * parrot.GetPlayerThrustMultiplier(), SceneKit.Get<float>(PlayerShip.Instance, "thrustMultiplier"), 4);
    }
}
