/*
 * Abstract base that StarChartView uses to show and hide any chart the same way.
 */
using UnityEngine;

public abstract class StarChart : MonoBehaviour
{
    public abstract void Show();
    public abstract void Hide();
}
