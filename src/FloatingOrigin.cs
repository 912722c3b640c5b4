using UnityEngine;

[RequireComponent(typeof(Camera))]
public class FloatingOrigin : MonoBehaviour 
{
	[SerializeField] PlayerShip playerShip;

	/// <summary>
	/// Once the camera is more than 50 units from the origin, the whole world is shifted back.
	/// </summary>
	public float threshold = 50;

	// If the floating origin is performed, and the player's position is greater than physicsThreshold, put all rigidbodies to sleep. 
	// NOTE: Performance of a translate, effected by # of rigidbodies - Floating origin with 0 means this, means, constant translating.
	public float physicsThreshold = 1000f;
	// The default sleep threshold (i.e., if the rigidbodies didn't sleep, threshold they woke up).
	public float defaultSleepThreshold = 0.14f;

	private ParticleSystem.Particle[] parts;

	void LateUpdate ()
	{
		Vector3 offset = gameObject.transform.position;

		if (offset.magnitude > threshold)
		{
			// The accumulated shift is banked so the true position equals the banked offset plus
			// the local position.
			InventoryDataManager.BankedPlayerPosition += offset;
			
			Object[] objects = FindObjectsOfType(typeof(Transform));
			
			// Translate every Transform (that doesn't have a parent) in the scene, including the player translate.
			foreach (Object o in objects)
			{
				Transform t = (Transform)o;
				// Only root transforms are moved; children follow their parents.
				if (t.parent == null)
				{
					t.position -= offset;
				}				
			}

			objects = FindObjectsOfType(typeof(ParticleSystem));
			
			foreach (Object o in objects)
			{
				ParticleSystem ps = (ParticleSystem)o;
				
				// Local-space particles already move with their transform; only world-space
				// particles need shifting.
				if (ps.simulationSpace != ParticleSystemSimulationSpace.World)
				{
					continue;
				}
				
				// The buffer is reused and only grown, sized to the largest system seen.
				if (parts == null || parts.Length < ps.maxParticles)
				{
					parts = new ParticleSystem.Particle[ps.maxParticles];
				}
				
				int particleCount = ps.GetParticles(parts);
				
				for (int i = 0; i < particleCount; i++)
				{
					
					parts[i].position -= offset;
				}

				ps.SetParticles(parts, particleCount);
			}


			// Put any rigidbody to sleep if it's over the translate threshold.
			if ( physicsThreshold > 0) // physics threshold of zero = ignore the feature.
			{
				// Compared in squared form to avoid a square root, e.g. 1000 gives 1,000,000.
				float physicsThresholdSqr = physicsThreshold * physicsThreshold;
				objects = FindObjectsOfType(typeof(Rigidbody));
				
				foreach (Object o in objects)
				{
					Rigidbody r = (Rigidbody)o;
					if (r.gameObject.transform.position.sqrMagnitude > physicsThresholdSqr)
					{
						// An infinite sleep threshold makes far bodies sleep right away.
						r.sleepThreshold = float.MaxValue;
					}
					else 
					{
						r.sleepThreshold = defaultSleepThreshold;
					}
					
				}
			}

			PlayerShip.Instance.RedrawEngineTrails();
		}

		// Recorded every frame, not just after a shift.
		InventoryDataManager.FloatingOriginPlayerPosition = PlayerShip.Instance.gameObject.transform.position;
		InventoryDataManager.PlayerRotation = PlayerShip.Instance.gameObject.transform.rotation;
	}
}
