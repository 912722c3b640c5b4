/*
 * Checks the achievement rules through AchievementDataManager once a minimal game controller is
 * built and achievements are loaded from SaveDataStore. The first test adds progress in steps and
 * reloads to show that completion is reported by one call only and that the saved progress is
 * capped. The second checks that the total percentage counts only completed achievements, using
 * integer division, and reaches 100 when all are done.
 */
using UnityEngine;
using Xunit;
using static StarlaneHost.SceneKit;

/// <summary>The rules J16 rests on: progress per achievement and the total.</summary>
public class AchievementRulesTests : GameTest
{
    /// <summary>A game controller with its tutorial state, which saving asks; no scene runs.</summary>
    static void LoadAchievements()
    {
        Engine.Build(() =>
        {
            var game = Add<GameController>("GameController");
            game.enabled = false;
            Set(game, "ftueController", Add<FTUEController>("FTUEController"));
            return game;
        });
        SaveDataStore.LoadAchievements();
    }

    [Fact]
    public void Progress_is_capped_at_its_requirement_completion_is_reported_once_and_saved()
    {
        LoadAchievements();
        Assert.False(AchievementDataManager.AddProgress("looter", 3));
        // 3 + 4 = 7 reaches the requirement, so this call completes the achievement and returns
        // true; the next call on a completed achievement returns false.
        Assert.True(AchievementDataManager.AddProgress("looter", 4));
        Assert.False(AchievementDataManager.AddProgress("looter", 1));
        // Loading again reads back what AddProgress saved; getting 5 rather than the 8 added shows
        // the stored progress stops at the requirement.
        SaveDataStore.LoadAchievements();
        Assert.Equal(5, AchievementDataManager.GetProgress("looter").AchievementProgress);
    }

    [Fact]
    public void The_total_percentage_counts_completed_achievements_rounded_down()
    {
        LoadAchievements();
        AchievementDataManager.AddProgress("variety", 7);
        AchievementDataManager.AddProgress("first_sale", 1);
        AchievementDataManager.AddProgress("looter", 5);
        // Two of the three calls above complete their achievement; integer division rounds down,
        // so with, say, 7 references the expected value is 200 / 7 = 28.
        Assert.Equal(2 * 100 / AchievementDataTable.GetAllReferences().Count, AchievementDataManager.GetTotalCompletionPercentage());
        // Adding each achievement's full requirement completes every one, so the total reaches
        // exactly 100 with nothing lost to rounding.
        AchievementDataTable.GetAllData().ForEach(a => AchievementDataManager.AddProgress(a.Reference, a.ProgressRequired));
        Assert.Equal(100, AchievementDataManager.GetTotalCompletionPercentage());
    }
}
