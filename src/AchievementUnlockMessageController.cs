/*
 * Shows achievement unlock messages one at a time: each queued message is followed by a wait of
 * its animation time plus half a second before the next one starts.
 */
using UnityEngine;
using UnityEngine.Events;

public class AchievementUnlockMessageController : MonoBehaviour
{
    [SerializeField] private AchievementUnlockMessage unlockMessage = null;

    private ActionQueue queuedAchievements = new ActionQueue();
    private const float TIME_BETWEEN_MESSAGES = 0.5f;

    public void QueueAchievementMessage(string achievementRef) {
        // Read before enqueueing, so Begin is called only when the queue was idle beforehand.
        bool shouldImmediatelyStart = this.queuedAchievements.IsIdle;
        this.queuedAchievements.EnqueueInstant(() => { unlockMessage.Show(achievementRef); });
        this.queuedAchievements.EnqueueDelay(this, this.unlockMessage.AnimationTime + TIME_BETWEEN_MESSAGES);
        if (shouldImmediatelyStart) this.queuedAchievements.Begin();
    }
}
