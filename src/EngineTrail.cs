/*
 * Draws two line trails from the engine point. The velocity trail points opposite the ship's
 * motion and grows with speed up to topSpeed. The thrust trail follows the ship's forward axis and
 * grows from zero to full length over thrustScaleUpTime. Enable and Disable set the vertex counts
 * and particle emission, and Update redraws each frame.
 */
using UnityEngine;

public class EngineTrail : MonoBehaviour {

	[SerializeField] ParticleSystem velocityParticleSystem;
	[SerializeField] LineRenderer velocityLineRenderer; 
	[SerializeField] LineRenderer thrustLineRenderer;
	[SerializeField] Transform engine;
	[SerializeField] Rigidbody ship;
	[SerializeField] float velocityTrailMaxLength;
	[SerializeField] float topSpeed;
	[SerializeField] float thrustTrailMaxLength;
	[SerializeField] float thrustScaleUpTime;

	/// <summary>
	/// This hides the inherited Behaviour.enabled; it only gates drawing and thrust growth, so
	/// Unity keeps calling Update.
	/// </summary>
	bool enabled;
	float thrustTime = 0;
	bool forwardThrust;

	public void Enable (bool forward = true) {
		// Switching thrust direction restarts the growth; calling Enable again in the same
		// direction keeps its progress.
		if (forwardThrust != forward) {
			thrustTime = 0;
		}
		forwardThrust = forward;
		enabled = true;
		if (velocityLineRenderer != null) {
			velocityLineRenderer.SetVertexCount(2);
		}
		if (velocityParticleSystem != null) {
			ParticleSystem.EmissionModule emission = velocityParticleSystem.emission;
			emission.enabled = true;
		}
		thrustLineRenderer.SetVertexCount(2);
		Redraw();
	}

	public void Disable() {
		if (velocityParticleSystem != null) {
			ParticleSystem.EmissionModule emission = velocityParticleSystem.emission;
			emission.enabled = false;
		}
		thrustTime = 0;
		enabled = false;
		if (velocityLineRenderer != null) {
			velocityLineRenderer.SetVertexCount(0);
		}
		thrustLineRenderer.SetVertexCount(0);
	}

	public void Redraw() {
		if (!enabled) {
			return;
		}

		if (velocityLineRenderer != null) {
			Vector3 velocity = ship.velocity;
			// E.g. speed 50 with topSpeed 200 gives 0.25, so the trail is a quarter of
			// velocityTrailMaxLength; speeds above topSpeed clamp to 1.
			float velocityMagnitude = Mathf.InverseLerp(0, topSpeed, velocity.magnitude);
			float trailLength = velocityTrailMaxLength * velocityMagnitude;
			Vector3 velocityTrailEnd = engine.transform.position + velocity.normalized * -1 * trailLength;
			velocityLineRenderer.SetPosition(0, engine.transform.position);
			velocityLineRenderer.SetPosition(1, velocityTrailEnd);
		}
		float scaleTime = Mathf.InverseLerp(0, thrustScaleUpTime, thrustTime);
		float thrustLength = scaleTime * thrustTrailMaxLength;
		// Forward thrust draws the trail behind the ship, and reverse thrust draws it ahead.
		Vector3 thrustTrailEnd = engine.transform.position + ship.transform.forward * (forwardThrust ? -1 : 1) * thrustLength;

		thrustLineRenderer.SetPosition(0, engine.transform.position);
		thrustLineRenderer.SetPosition(1, thrustTrailEnd);
	}

	// Use this for initialization
	void Start () {
		// The trails stay hidden until a caller runs Enable.
		Disable();
	}
	
	// Update is called once per frame
	void Update () {
		Redraw();
		// Redraw runs before thrustTime grows, so each frame draws last frame's length; growth
		// stops at thrustScaleUpTime.
		if (enabled && thrustTime < thrustScaleUpTime) {
			thrustTime = Mathf.Min(thrustScaleUpTime, thrustTime + Time.deltaTime);
		}
	}
}
