/*
 * Star chart window with local, system and galaxy tabs, showing one chart at a time. OnOpen hides
 * every chart and clears the current one, wires the tab buttons, then picks a starting chart. This
 * order matters because ShowChart unselects and hides whatever currentChart holds. The galaxy tab
 * stays hidden until the FTUE is completed.
 */
using UnityEngine;

public class StarChartView : SubView
{
    [Header("Tab Buttons")]
    [SerializeField] DecoratedTabButton localChartButton;
    [SerializeField] DecoratedTabButton systemChartButton;
    [SerializeField] DecoratedTabButton galaxyChartButton;

    [Header("Charts")]
    [SerializeField] DynamicStarChart localChart;
    [SerializeField] DynamicStarChart systemChart;
    [SerializeField] GalaxyStarChart galaxyChart;

    private StarChart currentChart;

    protected override void OnOpen(object data)
    {
        InitializeCharts();
        InitializeTabButtons();
        ShowInitialChart();
    }

    private void ShowInitialChart()
    {
        // Prefers the chart that contains the player's target, checking local first and then
        // system. With no target, or a target in neither list, it shows the local chart when any
        // local descriptor has a RelativeToPlanet, and the system chart otherwise.
        var playerTarget = PlayerShip.Instance.GetCurrentTarget();
        var localDescriptors = StarChartDescriptorManager.GetLocalIcons(Utilities.Axis.Z);
        var systemDescriptors = StarChartDescriptorManager.GetSolarSystemIcons(Utilities.Axis.Z);

        if (playerTarget != null)
        {
            var foundLocalDescriptor = localDescriptors.Find((descriptor) => descriptor.CelestialBody == playerTarget);
            if(foundLocalDescriptor != null)
            {
                ShowChart(localChart);
                return;
            }
            var foundSystemDescriptor = systemDescriptors.Find((descriptor) => descriptor.CelestialBody == playerTarget);
            if(foundSystemDescriptor != null)
            {
                ShowChart(systemChart);
                return;
            }
        }

        var onMoon = localDescriptors.Find((descriptor) => descriptor.RelativeToPlanet != null) != null;

        ShowChart(onMoon ? localChart : systemChart);
    }

    private void InitializeTabButtons()
    {
        localChartButton.SetOnClickAction(() =>
        {
            ShowChart(localChart);
        });
        localChartButton.SetSelected(false);

        systemChartButton.SetOnClickAction(() =>
        {
            ShowChart(systemChart);
        });
        systemChartButton.SetSelected(false);

        // While the FTUE is incomplete the galaxy button is hidden and its click action is not
        // rewired.
        if(!GameController.Instance.FTUEController.FTUECompleted)
        {
            galaxyChartButton.gameObject.SetActive(false);
        }
        else
        {
            galaxyChartButton.gameObject.SetActive(true);
            galaxyChartButton.SetOnClickAction(() =>
            {
                ShowChart(galaxyChart);
            });
            galaxyChartButton.SetSelected(false);
        }
    }

    private void InitializeCharts()
    {
        // Clearing currentChart keeps ShowChart from touching a chart left over from the previous
        // open.
        currentChart = null;
        localChart.Hide();
        systemChart.Hide();
        galaxyChart.Hide();
        localChart.Initialize(DynamicStarChart.Type.Local);
        systemChart.Initialize(DynamicStarChart.Type.SolarSystem);
    }

    private void ShowChart(StarChart chart)
    {
        // The first ShowChart after InitializeCharts skips this block because currentChart is
        // null.
        if(currentChart != null)
        {
            GetTabForChart(currentChart).SetSelected(false);
            currentChart.Hide();
        }

        currentChart = chart;
        GetTabForChart(chart).SetSelected(true);
        chart.Show();
    }

    /// <summary>
    /// Maps a chart to its tab by reference; any chart other than the three serialized ones yields
    /// null.
    /// </summary>
    private DecoratedTabButton GetTabForChart(StarChart chart)
    {
        if(chart == localChart)
        {
            return localChartButton;
        }
        if(chart == systemChart)
        {
            return systemChartButton;
        }
        if(chart == galaxyChart)
        {
            return galaxyChartButton;
        }
        return null;
    }
}
