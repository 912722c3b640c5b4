/*
 * Fills one achievement entry. It marks the achievement complete once progress reaches the
 * required amount and toggles the locked overlay and completed icon to match. It shows the
 * pre-unlock description while incomplete and a progress bar only when more than one unit is
 * required. When focus is asked for, it shows a focus graphic and hides it after the focus
 * animation clip has played once.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViewAchievement : MonoBehaviour
{
    [SerializeField]
    private Text nameText;

    [SerializeField]
    private Text descriptionText;

    [SerializeField]
    private GameObject progressionSliderContainer;

    [SerializeField]
    private Text progressionText;

    [SerializeField]
    private Slider progressionSlider;

    [SerializeField]
    private GameObject lockedOverlay;

    [SerializeField]
    private GameObject completedIcon;

    [SerializeField]
    private GameObject focusGraphic;

    [SerializeField]
    private Animator focusGraphicAnimator;
    
    /// <summary>
    /// Zero means the clip length has not been read yet. The getter reads it on first use and
    /// caches it.
    /// </summary>
    private float focusGraphicAnimationTime;

    private float FocusGraphicAnimationTime {
        get {
            if(focusGraphicAnimationTime == 0)
                focusGraphicAnimationTime = focusGraphicAnimator.GetClipLength("AchievementViewFocus@Focus");
            return focusGraphicAnimationTime;
        }
    }

    public void Initialize(AchievementDataAndProgress data, bool focus)
    {
        gameObject.SetActive(true);
        AchievementData achievementData = data.AchievementData;
        // Counts as complete once progress reaches the required amount; a saved progress above it
        // counts too.
        bool achievementCompleted = data.AchievementProgress >= achievementData.ProgressRequired;
        // An achievement needing only one unit of progress shows no bar.
        bool hasProgressBar = achievementData.ProgressRequired > 1;

        lockedOverlay.SetActive(!achievementCompleted);
        completedIcon.SetActive(achievementCompleted);
        nameText.text = achievementData.Name;
        // While incomplete, a null DescriptionBeforeUnlock falls back to the normal description.
        descriptionText.text = achievementCompleted ? achievementData.Description : 
            (achievementData.DescriptionBeforeUnlock ?? achievementData.Description);
        
        progressionSliderContainer.gameObject.SetActive(hasProgressBar);
        if (hasProgressBar)
        {
            // Float division, so 250 of 1000 gives 0.25. Saved progress above the requirement
            // gives a value above 1, which Unity's Slider clamps to its range.
            progressionSlider.value = (float)data.AchievementProgress / (float)achievementData.ProgressRequired;
            progressionText.text = Utilities.FormatCurrencyShort(data.AchievementProgress) + " / "
                + Utilities.FormatCurrencyShort(achievementData.ProgressRequired);
        }

        focusGraphic.SetActive(focus);
        if (focus)
        {
            // Hides the focus graphic after one play of its focus clip, whose length comes from
            // the cached getter.
            this.Schedule(FocusGraphicAnimationTime, () => {
                focusGraphic.SetActive(false);    
            });            
        }
    }
}
