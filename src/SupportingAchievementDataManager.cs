/*
 * Tracks the distinct item types sold at a profit and the distinct artifact references looted
 * from, turning each new entry into one step of progress on related achievements. The lists are
 * created lazily, so both counts read 0 while a list is null. Entries arriving before the FTUE
 * completes are ignored.
 */
using System.Collections.Generic;
public static class SupportingAchievementDataManager {
    public static List<string> ItemTypesSoldAtAProfit {
        get;
        private set;
    }
    public static List<string> ArtifactsLootedFrom {
        get;
        private set;
    }
    public static int NumDifferentItemTypesSoldAtAProfit {
        get {
            return ItemTypesSoldAtAProfit == null ? 0 : ItemTypesSoldAtAProfit.Count;
        }
    }
    public static int NumDifferentArtifactsLootedFrom {
        get {
            return ArtifactsLootedFrom == null ? 0 : ArtifactsLootedFrom.Count;
        }
    }
    public static void AddItemTypeSoldAtAProfit(string itemType) {
        if(!GameController.Instance.FTUEController.FTUECompleted) {
            return;
        }
        if(ItemTypesSoldAtAProfit == null) {
            ItemTypesSoldAtAProfit = new List<string>();
        }
        if(ItemTypesSoldAtAProfit.Contains(itemType)) {
            return;
        }
        ItemTypesSoldAtAProfit.Add(itemType);
        // Progress advances only when the distinct count exceeds the stored progress, so re-adding
        // saved entries at load does not count twice; with 3 types restored and progress already
        // 3, nothing is added. Each achievement is checked on its own.
        if(ItemTypesSoldAtAProfit.Count > AchievementDataManager.GetProgress("variety").AchievementProgress) {
            AchievementsHelper.AddProgress("variety", 1);
        }
        if(ItemTypesSoldAtAProfit.Count > AchievementDataManager.GetProgress("diversification").AchievementProgress) {
            AchievementsHelper.AddProgress("diversification", 1);
        }
    }
    public static void AddArtifactLootedFrom(string reference) {
        if(!GameController.Instance.FTUEController.FTUECompleted) {
            return;
        }
        if(ArtifactsLootedFrom == null) {
            ArtifactsLootedFrom = new List<string>();
        }
        if(ArtifactsLootedFrom.Contains(reference)) {
            return;
        }
        ArtifactsLootedFrom.Add(reference);
        // The same guard against stored progress keeps reloaded artifact references from advancing
        // the achievement again.
        if(ArtifactsLootedFrom.Count > AchievementDataManager.GetProgress("looter").AchievementProgress) {
            AchievementsHelper.AddProgress("looter", 1);
        }
    }
}
