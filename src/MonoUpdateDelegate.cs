/*
 * Lets other code hook actions onto this object's Update, LateUpdate and FixedUpdate without
 * writing its own MonoBehaviour. Each subscribe method appends to one of three lists, and each
 * Unity callback runs its list in subscription order, skipping null entries.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

// A monobehavior to allow for subscription to Update, LateUpdate, and FixedUpdate all on one object
public class MonoUpdateDelegate : MonoBehaviour
{
    private List<UnityAction> onUpdate = new List<UnityAction>();
    private List<UnityAction> onLateUpdate = new List<UnityAction>();
    private List<UnityAction> onFixedUpdate = new List<UnityAction>();

    public void UnsubscribeAllListeners()
    {
        // New lists are assigned rather than cleared, so a pass already running over an old list
        // still finishes its remaining actions.
        onUpdate = new List<UnityAction>();
        onLateUpdate = new List<UnityAction>();
        onFixedUpdate = new List<UnityAction>();
    }

    public void SubscribeToUpdate(UnityAction action)
    {
        onUpdate.Add(action);
    }

    public void SubscribeToLateUpdate(UnityAction action)
    {
        onLateUpdate.Add(action);
    }

    public void SubscribeToFixedUpdate(UnityAction action)
    {
        onFixedUpdate.Add(action);
    }

    private void Update()
    {
        onUpdate.ForEach(action => Utilities.SafeInvoke(action));
    }

    private void LateUpdate()
    {
        onLateUpdate.ForEach(action => Utilities.SafeInvoke(action));
    }

    private void FixedUpdate()
    {
        onFixedUpdate.ForEach(action => Utilities.SafeInvoke(action));
    }
}
