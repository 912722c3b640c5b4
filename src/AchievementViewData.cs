/*
 * Value type carrying one achievement reference for a view to focus, fixed at construction.
 */
using UnityEngine;

public struct AchievementViewData
{
    public readonly string AchievementReferenceToFocus;

    public AchievementViewData(string achievementReferenceToFocus)
    {
        this.AchievementReferenceToFocus = achievementReferenceToFocus;
    }
}
