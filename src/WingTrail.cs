/*
 * Draws a two-point line behind the ship for as long as another component keeps calling
 * NotifyThatShipIsInAtmosphere each frame. Each call resets a timer that Update advances; the
 * trail hides after 0.2 seconds without a call, or at once when the ship is nearly still. The
 * length scales with speed against the last reported top speed and ramps up over scaleUpTime.
 * Initialize must run first, because it sets the rigidbody and the -1 timer value.
 */
using UnityEngine;

public class WingTrail : MonoBehaviour
{
    private const float NO_TRAIL_CUTOFF_SPEED = 0.1f;
    private const float TIME_TO_HIDE_IF_NOT_IN_ATMOSPHERE = 0.2f;
    [SerializeField] private LineRenderer lineRenderer;
    [SerializeField] private float maxLength;
    [SerializeField] private float scaleUpTime;

    private Rigidbody shipRb;

    /// <summary>
    /// A value of -1 marks the trail as inactive, and Update skips any negative value.
    /// </summary>
    private float timeSinceLastInAtmosphere;
    private float timeInAtmosphere;
    private float lastReportedTopSpeed;

    public void Initialize(Rigidbody shipRb)
    {
        lineRenderer.SetVertexCount(2);
        this.shipRb = shipRb;

        Hide();
    }

    public void NotifyThatShipIsInAtmosphere(float topSpeed)
    {
        if (shipRb.velocity.magnitude < NO_TRAIL_CUTOFF_SPEED)
        {
            Hide();
            return;
        }

        timeSinceLastInAtmosphere = 0f;
        // Ramp-up time grows only while calls keep coming, and Hide resets it.
        timeInAtmosphere += Time.deltaTime;
        lastReportedTopSpeed = topSpeed;
    }

    private void Hide()
    {
        timeInAtmosphere = 0f;
        timeSinceLastInAtmosphere = -1;
        lineRenderer.enabled = false;
    }

    private void ComputeTrailAndRedraw()
    {
        var trailLength = ComputeTrailLength();

        if (!lineRenderer.enabled)
        {
            lineRenderer.enabled = true;
        }

        // Extends from the wing opposite to the direction of travel.
        var secondPoint = gameObject.transform.position + shipRb.velocity.normalized * -1 * trailLength;
        lineRenderer.SetPosition(0, gameObject.transform.position);
        lineRenderer.SetPosition(1, secondPoint);
    }

    private float ComputeTrailLength()
    {
        // Example: speed 50 against top speed 100 gives 0.5; after 1 second with scaleUpTime 2 the
        // ramp is 0.5; with maxLength 10 the length is 10 × 0.5 × 0.5 = 2.5.
        var velocityFactor = Mathf.Clamp01(Mathf.Abs(shipRb.velocity.magnitude) / lastReportedTopSpeed);
        var scaleUpFactor = Mathf.Clamp01(timeInAtmosphere / scaleUpTime);
        var trailLength = velocityFactor * maxLength;
        var trailLengthAfterScaleUp = trailLength * scaleUpFactor;

        return trailLengthAfterScaleUp;
    }

    private void Update()
    {
        if (timeSinceLastInAtmosphere >= 0)
        {
            timeSinceLastInAtmosphere += Time.deltaTime;

            if (timeSinceLastInAtmosphere > TIME_TO_HIDE_IF_NOT_IN_ATMOSPHERE)
            {
                Hide();
            }
            else
            {
                ComputeTrailAndRedraw();    
            }
        }
    }
}
