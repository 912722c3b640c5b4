/*
 * HUD speed readout made of text, a gauge and a needle rotated along a three-point arc. It is
 * white normally, purple at the global max speed and red while braking. Callers feed UpdateDisplay
 * with the speed and UpdateBrakingDisplay with the brake state. While braking, UpdateDisplay
 * leaves the colors alone, so the red is not overwritten.
 */
using UnityEngine;
using UnityEngine.UI;

public class Speedometer : MonoBehaviour
{
    [SerializeField] Text speedText;
    [SerializeField] Image speedometerGauge;
    [SerializeField] Image speedometerNeedle;
    [SerializeField] Vector3 speedometerNeedleMinRotation;
    [SerializeField] Vector3 speedometerNeedleMidRotation;
    [SerializeField] Vector3 speedometerNeedleMaxRotation;

    private bool braking = false;
    private Color brakingColor;
    private Color defaultColor;
    private Color warpColor;

    public void UpdateDisplay(float speed)
    {
        var formattedSpeed = Utilities.FormatSpeed(speed);
        // Because formatted strings are compared, any speed that formats the same as
        // GLOBAL_MAX_SPEED counts as warping.
        var warping = formattedSpeed == Utilities.FormatSpeed(PlayerShip.GLOBAL_MAX_SPEED);
        speedText.text = "SPEED: " + formattedSpeed;
        LerpSpeedometer(PeicewiseLogarithm(speed));
        if (!braking)
        {
            speedText.color = warping ? warpColor : defaultColor;
            speedometerGauge.color = warping ? warpColor : defaultColor;
            speedometerNeedle.color = warping ? warpColor : defaultColor;
        }
    }

    public void UpdateBrakingDisplay(bool braking)
    {
        // Recolors when the braking state changes, or while braking if the text is not yet red.
        // When braking ends the colors return to white, and the next UpdateDisplay reapplies
        // purple if warping.
        if ( this.braking != braking || (braking && speedText.color != brakingColor))
        {
            speedText.color = braking ? brakingColor : defaultColor;
            speedometerGauge.color = braking ? brakingColor : defaultColor;
            speedometerNeedle.color = braking ? brakingColor : defaultColor;
        }
        
        this.braking = braking;
    }

    private float PeicewiseLogarithm(float speed)
    {
        // Maps speed to a 0..1 needle position in bands that each span ten times the previous
        // speed. Example: 330 gives InverseLerp(60,600,330)=0.5, so t=0.15+0.5×0.14=0.22.
        // Mathf.Lerp and InverseLerp clamp, so negative speeds give 0 and anything past 600000
        // gives 1.
        float t = 0;
        if (speed < 60)
        { // 60kph is the 06:00 position
            t = Mathf.Lerp(0, 0.15f, speed / 60);
        }
        else if (speed < 600)
        { // 600kph is the 09:00 position
            t = Mathf.Lerp(0.15f, 0.29f, Mathf.InverseLerp(60, 600, speed));
        }
        else if (speed < 6000)
        { // 6000kph is the 12:00 position
            t = Mathf.Lerp(0.29f, 0.47f, Mathf.InverseLerp(600, 6000, speed));
        }
        else if (speed < 60000)
        { // 60'000kph is the 15:00 position
            t = Mathf.Lerp(0.47f, 0.65f, Mathf.InverseLerp(6000, 60000, speed));
        }
        else
        { // 600'000kph is the 18:00 position
            t = Mathf.Lerp(0.65f, 1, Mathf.InverseLerp(60000, 600000, speed));
        }

        return t;
    }

    private void LerpSpeedometer(float t)
    {
        var q1 = Quaternion.Euler(speedometerNeedleMinRotation);
        var q2 = Quaternion.Euler(speedometerNeedleMidRotation);
        var q3 = Quaternion.Euler(speedometerNeedleMaxRotation);

        // The lower half of t blends from min to mid and the upper half from mid to max; t=0.22
        // gives Lerp(min,mid,0.44).
        if (t < 0.5)
        {
            speedometerNeedle.transform.localRotation = Quaternion.Lerp(q1, q2, t * 2);
        }
        else
        {
            speedometerNeedle.transform.localRotation = Quaternion.Lerp(q2, q3, (t - 0.5f) * 2);
        }
    }

    private void Awake()
    {
        // Colors are parsed from UIMessage's HTML color strings here, before Start and any display
        // update.
        ColorUtility.TryParseHtmlString(UIMessage.RED, out brakingColor);
        ColorUtility.TryParseHtmlString(UIMessage.WHITE, out defaultColor);
        ColorUtility.TryParseHtmlString(UIMessage.PURPLE, out warpColor);
    }

    private void Start()
    {
        // forcing a rebuild avoids an error where text starts to clip right away until it's updated
        this.OnEndOfFrame(() =>
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
        }, 1);
    }
}
