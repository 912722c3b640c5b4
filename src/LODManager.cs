using UnityEngine;
using UnityEngine.Events;

public class LODManager
{
	private bool disableWithDistance;
	private float distanceToDisableAt;
	private bool disableWithLowGraphics;
	private float distanceToPlayer;
	private float fadeAmount;

	// Constructor
	public LODManager(MonoBehaviour mono, bool disableWithDistance, float distanceToDisableAt, bool disableWithLowGraphics, UnityAction<float> onSetFadeAmount, UnityAction<bool> onSetEnabled)
	{
		this.disableWithDistance = disableWithDistance;
		this.distanceToDisableAt = distanceToDisableAt;
		this.disableWithLowGraphics = disableWithLowGraphics;

		//Add mono update delegate to the game object of mono.
		MonoUpdateDelegate updateDelegate = mono.gameObject.AddComponent<MonoUpdateDelegate>();
		updateDelegate.SubscribeToUpdate(delegate
		{
			// This runs each frame and needs PlayerShip.Instance to exist.
			distanceToPlayer = Vector3.Distance(mono.gameObject.transform.position, PlayerShip.Instance.gameObject.transform.position);

			//Disable when distance greater than distanceToDisableAt, or high graphics mode is off.
			bool disable = this.ShouldDisable();
			// This is called every update, even when the state has not changed.
			onSetEnabled(!disable);

			//If you are gonna be disabled then just stop here to save some performance.
			if (disable)
				return;

			//If disable with distance is disable then stop here.
			if (!this.disableWithDistance)
				return;

			// Fading covers the last 30% before the cutoff. For example, with distanceToDisableAt
			// 100 the fade starts at 70, and at 85 the amount is 0.5.
			float threshold = this.distanceToDisableAt * 0.7f;

			//Set alpha based on distance from when you're close enough to when you're gonna be disabled.
			float amount = 0;
			if (distanceToPlayer > threshold)
			{
				amount = Mathf.InverseLerp(threshold, this.distanceToDisableAt, distanceToPlayer);
			}

			//Teleport proof as well as default state savings: a zero amount is passed on once, after a fade.
			if (amount == 0 && this.fadeAmount == 0)
				return;
			this.fadeAmount = amount;

			//Inform linked object of fade amount.
			onSetFadeAmount(amount);
		});
	}

	// Distance or graphics check
	private bool ShouldDisable()
	{
		return (this.disableWithLowGraphics && !SettingsDataStore.HighGraphicsMode) || (this.disableWithDistance && this.distanceToPlayer > this.distanceToDisableAt);
	}
}
