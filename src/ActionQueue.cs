/*
 * Runs queued callbacks strictly one after another, but never advances on its own: Begin runs the
 * first entry, and each entry must call Continue to start the next. EnqueueInstant and
 * EnqueueDelay make that call inside their wrappers, while plain Enqueue leaves it to the caller.
 * IsIdle is true only once the queue is empty and no delay is pending.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class ActionQueue {
    Queue<ActionWrapper> queue;

    bool pendingDelay;

    public ActionQueue() {
        queue = new Queue<ActionWrapper>();
    }

    public bool IsIdle {
        get {
            return queue.Count == 0 && !pendingDelay;
        }
    }

    public void Enqueue(UnityAction action, float duration = 0f) {
        queue.Enqueue(new ActionWrapper(action, duration));
    }

    // Does not require call next to move on
    public void EnqueueInstant(UnityAction action) {
        Enqueue(() => {
            action();
            Continue();
        });
    }

    public void EnqueueDelay(MonoBehaviour mono, float delay) {
        Enqueue(() => {
            // Set before scheduling so IsIdle stays false during the wait, even after the last
            // entry has been dequeued.
            pendingDelay = true;
            mono.Schedule(delay, () => {
                pendingDelay = false;
                Continue();
            });
        }, delay);
    }

    // Continue with the next in queue or begin
    public void Continue() {
        // Continue on an empty queue does nothing, so an extra call after the last entry is
        // harmless.
        if (queue.Count == 0) {
            return;
        }
        var wrapper = queue.Dequeue();
        wrapper.Action();
    }

    public void Begin() {
        Continue();
    }

    public float GetDuration() {
        // Sums Duration over the entries not yet dequeued; entries with 0, 2 and 0.5 give 2.5.
        return new List<ActionWrapper>(queue.ToArray()).Fold((actionWrapper, sum) => {
            return sum += actionWrapper.Duration;
        }, 0f);
    }

    struct ActionWrapper {
        public readonly UnityAction Action;
        public readonly float Duration;

        public ActionWrapper(UnityAction action, float duration) {
            Action = action;
            Duration = duration;
        }
    }
}
