/*
 * Shows a popup for one unlocked achievement: Show fills the title and description from
 * AchievementDataTable, binds the button, activates the object, plays a jingle and schedules
 * hiding after the unlock clip's length. Clicking stops the component's coroutines, hides it and
 * opens the achievements view on that achievement.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementUnlockMessage : MonoBehaviour
{
    [SerializeField] private Text achievementTitle;
    [SerializeField] private Text achievementDescription;
    [SerializeField] private Button button;
    [SerializeField] private Animator animator;

    private float animationTime;
    public float AnimationTime
    {
        get
        {
            // Zero marks the clip length as not yet read, so it is fetched from the animator on
            // first use and cached.
            if (animationTime == 0)
            {
                animationTime = animator.GetClipLength("AchievementUnlockOverlay@Unlock");
            }
            return animationTime;
        }
    }

    public void Show(string achievementRef)
    {
        AchievementData achievementData = AchievementDataTable.Get(achievementRef);

        achievementTitle.text = achievementData.Name;
        achievementDescription.text = achievementData.Description;
        button.SetAction(() => { OnClick(achievementRef); });
        gameObject.SetActive(true);

        AudioManager.Instance.PlaySFX(SFX.AchievementJingle);

        // Hide automatically.
        this.Schedule(AnimationTime, () => { gameObject.SetActive(false); });
    }

    private void OnClick(string achievementRef)
    {
        StopAllCoroutines();
        gameObject.SetActive(false);

        // Go to the achievements page.
        GameController.Instance.SubviewController.ShowAchievementView(achievementRef);
    }
}
