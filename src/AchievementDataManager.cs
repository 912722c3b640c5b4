/*
 * Keeps per-achievement progress counts in a shared dictionary keyed by achievement reference and
 * pairs them with table data for lookups, an overall completion percentage and increments.
 * SaveDataStore.LoadAchievements must fill AchievementsProgress before any method here runs,
 * because every method indexes it directly and a missing reference throws. AddProgress saves
 * achievements after each increment it accepts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public struct AchievementDataAndProgress {
    public readonly AchievementData AchievementData;
    public readonly int AchievementProgress;
    public AchievementDataAndProgress(AchievementData achievementData, int achievementProgress) {
        AchievementData = achievementData;
        AchievementProgress = achievementProgress;
    }
}
public static class AchievementDataManager {
    public static Dictionary<string, int> AchievementsProgress {
        get;
        set;
    }
    public static AchievementDataAndProgress GetProgress(string reference) {
        return new AchievementDataAndProgress(AchievementDataTable.Get(reference), AchievementsProgress[reference]);
    }
    public static int GetTotalCompletionPercentage() {
        // An achievement counts as complete once its progress reaches ProgressRequired; AddProgress
        // clamps to that value, but a saved progress may stand above it.
        int completed = AchievementDataTable.GetAllData().Map(a => a.ProgressRequired <= GetProgress(a.Reference).AchievementProgress).Fold((progComplete, acc) => acc + (progComplete ? 1 : 0), 0);
        // The count is divided as a float and then floored, so 3 complete out of 7 gives 42.857
        // and returns 42.
        return (int)Mathf.Floor((float)completed / AchievementDataTable.GetAllReferences().Count * 100f);
    }
    public static bool AddProgress(string reference, int progress) {
        AchievementData data = AchievementDataTable.Get(reference);
        int currentProgress = AchievementsProgress[reference];
        if(currentProgress >= data.ProgressRequired) {
            return false;
        }
        // Clamps so progress never passes the requirement.
        AchievementsProgress[reference] = Mathf.Min(currentProgress + progress, data.ProgressRequired);
        SaveDataStore.SaveAchievements();
        // This is true only on the call that reaches the requirement; later calls stop at the
        // early return above and report false.
        return AchievementsProgress[reference] == data.ProgressRequired;
    }
}
