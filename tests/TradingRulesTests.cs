/*
 * Exercises trading rules through three xUnit tests built on GameTest. The first rebuilds a trader
 * after moving its saved last-update time back, which forces a restock, then speeds up time to
 * check stock caps and price bounds. The second checks that profit and loot records ignore sales
 * made during the tutorial, count repeats once and survive a reload of the achievements. The third
 * checks how Range bounds widen and how they are coloured. The first test changes the static
 * TradingEntity.OverrideTimescale and sets it back in a finally block.
 */
using System.Threading;
using StarlaneHost;
using UnityEngine;
using Xunit;

/// <summary>The rules trading rests on: a trader's restock and prices over time, the profit and loot records, price ranges.</summary>
public class TradingRulesTests : GameTest
{
    static ProximusTrader Proximus()
    {
        var trader = new GameObject("Proximus").AddComponent<ProximusTrader>();
        // The reference is set before Start and equals the key passed to
        // SaveTraderTimeLastUpdated, so a trader rebuilt by this helper reads that saved time.
        SceneKit.Set(trader, "reference", "proximus");
        trader.Start();
        return trader;
    }

    static int Stock(TradingEntity t, string name) { return t.ItemsForSale.Find(v => v.ItemForSale.Name == name).ItemForSale.Quantity; }
    static int SalePrice(TradingEntity t, string name) { return t.ItemsForSale.Find(v => v.ItemForSale.Name == name).Price; }
    static ItemToBuy Demand(TradingEntity t, string name) { return t.ItemsForBuy.Find(v => v.Name == name); }

    [Fact]
    public void Trader_restocks_up_to_its_caps_and_moves_prices_within_their_bounds_with_elapsed_time()
    {
        Tutorial(FTUEState.Done);
        var trader = Proximus();
        trader.ChangeQuantityOfItemForSale("Methane", -700);
        trader.ChangeQuantityOfItemForBuy("Water", -900);
        trader.ChangeQuantityOfItemForBuy("X-Bacteria", -70);

        // 100 real minutes later, after a restart: 300 trading minutes of restock from the saved state.
        SaveDataStore.SaveTraderTimeLastUpdated(Utilities.GetUnixTimeMillis() - 100 * 60000, "proximus");
        trader = Proximus();
        trader.ApplyTimeUpdates();
        // Worked numbers: 360 Methane over 300 trading minutes is 1.2 per minute, 600 Water demand
        // is 2 per minute, and the 100 in each sum is what the cuts above left.
        Assert.Equal(100 + 360, Stock(trader, "Methane"));
        Assert.Equal(100 + 600, Demand(trader, "Water").Quantity);
        Assert.Equal(80, Demand(trader, "X-Bacteria").Quantity);

        // OverrideTimescale is static, so the finally block returns it to 1 even when an assertion
        // fails, keeping other tests at normal speed.
        try
        {
            // At this timescale each 2 ms sleep stands for a long trading stretch, so the 30
            // rounds push prices through many changes that must each stay inside their bounds.
            TradingEntity.OverrideTimescale = 1000000;
            for (int i = 0; i < 30; i++)
            {
                Thread.Sleep(2);
                trader.ApplyTimeUpdates();
                Assert.InRange(SalePrice(trader, "Technology"), 330, 360);
                Assert.InRange(SalePrice(trader, "Methane"), 45, 55);
                Assert.InRange(Demand(trader, "Slime").Price, 40, 80);
            }
        }
        finally { TradingEntity.OverrideTimescale = 1; }
        // After that much time, stock and demand stop at their caps of 800 and 1000 rather than
        // growing further.
        Assert.Equal(800, Stock(trader, "Methane"));
        Assert.Equal(1000, Demand(trader, "Water").Quantity);
    }

    [Fact]
    public void Profit_and_loot_records_count_each_item_type_and_artifact_once_after_the_tutorial_and_survive_a_reload()
    {
        var tutorial = Tutorial(FTUEState.TradeSell);
        SaveDataStore.LoadAchievements();
        int types = SupportingAchievementDataManager.NumDifferentItemTypesSoldAtAProfit;
        SupportingAchievementDataManager.AddItemTypeSoldAtAProfit("Rule Cargo A");
        // While the tutorial is still at TradeSell, a profitable sale leaves the count unchanged.
        Assert.Equal(types, SupportingAchievementDataManager.NumDifferentItemTypesSoldAtAProfit);

        SceneKit.Set(tutorial, "currentState", FTUEState.Done);
        int artifacts = SupportingAchievementDataManager.NumDifferentArtifactsLootedFrom;
        // Rule Cargo A twice adds one type and Rule Cargo B another, so the count grows by 2;
        // rulewreck twice adds one artifact.
        foreach (var name in new[] { "Rule Cargo A", "Rule Cargo A", "Rule Cargo B" })
            SupportingAchievementDataManager.AddItemTypeSoldAtAProfit(name);
        SupportingAchievementDataManager.AddArtifactLootedFrom("rulewreck");
        SupportingAchievementDataManager.AddArtifactLootedFrom("rulewreck");

        // Reloading from the save must keep both counts, and the achievement progress of 2, 2 and
        // 1 matches the new types and the single artifact.
        SaveDataStore.LoadAchievements();
        Assert.Equal(types + 2, SupportingAchievementDataManager.NumDifferentItemTypesSoldAtAProfit);
        Assert.Equal(artifacts + 1, SupportingAchievementDataManager.NumDifferentArtifactsLootedFrom);
        Assert.Equal(2, AchievementDataManager.GetProgress("variety").AchievementProgress);
        Assert.Equal(2, AchievementDataManager.GetProgress("diversification").AchievementProgress);
        Assert.Equal(1, AchievementDataManager.GetProgress("looter").AchievementProgress);
    }

    [Fact]
    public void Price_range_widens_to_each_added_price_and_colours_each_bound_against_a_sale_price()
    {
        var range = new Range(30);
        foreach (var price in new[] { 40, 20, 25 }) range.AddValue(price);
        // Low and High widen to 20 and 40, while Avg stays at the constructor's 30.
        Assert.Equal((20, 40, 30), (range.Low, range.High, range.Avg));
        // Each bound is green below the sale price, orange at it and red above it; with no price
        // both are orange, and a one-value range prints one number, here 7 above 5 in red.
        Assert.Equal("20".Color(UIMessage.GREEN) + " - " + "40".Color(UIMessage.RED), range.ToString(30));
        Assert.Equal("20".Color(UIMessage.ORANGE) + " - " + "40".Color(UIMessage.RED), range.ToString(20));
        Assert.Equal("20".Color(UIMessage.GREEN) + " - " + "40".Color(UIMessage.ORANGE), range.ToString(40));
        Assert.Equal("20".Color(UIMessage.ORANGE) + " - " + "40".Color(UIMessage.ORANGE), range.ToString());
        Assert.Equal("7".Color(UIMessage.RED), new Range(7).ToString(5));
    }
}
