/*
 * Shows every achievement with its progress in pages, spread over several vertical lists, and lets
 * the player page through them with next and previous buttons. Initialize resets to the first
 * page, loads progress for every achievement reference, jumps to the page holding a focused
 * achievement if one is given, then fills the slots and refreshes the page buttons and completion
 * text. Paging only moves the page index, refills the slots and refreshes the buttons; it does not
 * reload progress or the completion text. A page holds one slot per list entry, so its size is the
 * list capacity times the number of lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementView : SubView {

    [SerializeField] private Button nextPageButton;
    [SerializeField] private Button prevPageButton;
    [SerializeField] private List<VerticalLayoutGroup> achievementLists;
    /// <summary>
    /// Indexed by slot position 0 to AchievementsPerPage - 1, so it needs at least that many
    /// entries or PopulateWithAchievements goes out of range.
    /// </summary>
    [SerializeField] private List<ViewAchievement> viewAchievements;
    [SerializeField] private int achievementListCapacity;
    [SerializeField] private Text pageNumberText;
    [SerializeField] private Text completionText;

    private List<AchievementDataAndProgress> modelAchievements;
    private int page;

    /// <summary>
    /// For example, a capacity of 5 with 3 lists gives 15 achievements per page.
    /// </summary>
    private int AchievementsPerPage {
        get {
            return achievementListCapacity * achievementLists.Count;
        }
    }

    public void Initialize(AchievementViewData data) {
        page = 0;
        // Must run before GetPageForAchievement, which searches the freshly loaded list.
        UpdateModelAchievements();

        if (!String.IsNullOrEmpty(data.AchievementReferenceToFocus)) {
            page = GetPageForAchievement(data.AchievementReferenceToFocus);
        }

        // The focus reference is passed only here, so after any page change no slot is
        // highlighted.
        PopulateWithAchievements(data.AchievementReferenceToFocus);
        UpdatePageButtons();
        UpdateCompletionText();
    }

    public void GoToNextPage() {
        // On the last page the index stays put and the same page is simply redrawn.
        if (CanGoToNextPage()) {
            page++;
        }

        PopulateWithAchievements();
        UpdatePageButtons();
    }

    public void GoToPrevPage() {
        if (CanGoToPrevPage()) {
            page--;
        }

        PopulateWithAchievements();
        UpdatePageButtons();
    }

    private void PopulateWithAchievements(string achievementReferenceToFocus = null) {
        // With 15 per page, page 2 covers model indices 30 to 44.
        int start = page * achievementListCapacity * achievementLists.Count;
        int end = start + achievementListCapacity * achievementLists.Count;
        int viewAchievementIndex = 0;
        int totalAchievements = modelAchievements.Count;

        for (int i = start; i < end; ++i) {
            if (i < totalAchievements) {
                viewAchievements[viewAchievementIndex].Initialize(modelAchievements[i], achievementReferenceToFocus == modelAchievements[i].AchievementData.Reference);
            } else {
                viewAchievements[viewAchievementIndex].gameObject.SetActive(false);
            }

            viewAchievementIndex++;
        }
    }

    private bool CanGoToNextPage() {
        int nextPage = page + 1;
        return nextPage < GetTotalPages();
    }

    private bool CanGoToPrevPage() {
        return page > 0;
    }

    private void UpdatePageButtons() {
        nextPageButton.gameObject.SetActive(CanGoToNextPage());
        prevPageButton.gameObject.SetActive(CanGoToPrevPage());
        pageNumberText.text = "PAGE: " + (page + 1) + " / " + GetTotalPages();
    }

    private void UpdateModelAchievements() {
        modelAchievements = AchievementDataTable.GetAllReferences().Map(AchievementDataManager.GetProgress);
    }

    private void UpdateCompletionText() {
        int percentage = AchievementDataManager.GetTotalCompletionPercentage();
        if (percentage == 100) {
            completionText.text = "COMPLETED: " + percentage + "% ★";
        } else {
            completionText.text = "COMPLETED: " + percentage + "%";
        }
    }

    private int GetTotalPages() {
        // Rounds up so a partly filled page counts; 32 achievements at 15 per page give 3 pages,
        // and an empty list gives 0.
        return (int)Mathf.Ceil(modelAchievements.Count / (float)AchievementsPerPage);
    }

    private int GetPageForAchievement(string reference) {
        // Integer division gives a zero-based page; index 31 at 15 per page is page 2.
        return IndexOfModelAchievement(reference) / AchievementsPerPage;
    }

    private int IndexOfModelAchievement(string reference) {
        for (int i = 0; i < modelAchievements.Count; ++i) {
            if (modelAchievements[i].AchievementData.Reference == reference) {
                return i;
            }
        }
        // An unknown reference falls back to index 0, which opens the first page.
        return 0;
    }

}
