using System.Linq;
using StarlaneHost;
using UnityEngine;
using Xunit;

/// <summary>The tutorial, flying, targeting and discovery (J6 to J9), played through the device.</summary>
public class FlightTests : HostTest
{
    void Continue() { Device.Tap("FTUEView/Content/ContinueButton"); }

    /// <summary>Lets game time pass until the screen shows the text, at most the given seconds.</summary>
    bool WaitFor(string text, float seconds)
    {
        for (float t = 0; t < seconds && !Screen().Contains(text); t += 0.5f) Device.Wait(0.5f);
        return Screen().Contains(text);
    }

    [Fact]
    public void J06_tutorial_from_welcome_to_done()
    {
        Device.Tap("StartButton");
        Device.Wait(1.5f);
        Assert.DoesNotContain("WelcomePage", Screen());
        Device.Wait(0.5f);
        Assert.Contains("WelcomePage/Text", Screen());
        Continue();
        Assert.Contains("MovementPage/Text", Screen());
        Continue();
        Assert.Contains("basic movement", Screen());
        Device.Tap("FTUEInfoHUD/ContinueButton");
        Assert.Contains("GearsAndWarpPage/Text", Screen());
        Continue();
        Assert.True(Device.Find("Taranis") != null && Device.Find("Sylvanus") == null && Device.Find("Gemini A") == null);

        // Turned away from Taranis, the waypoint arrow points to it.
        Device.Touch("TouchJoystick", 100, 0);
        Device.Wait(1);
        Device.Release(null);
        Assert.Contains("WaypointArrow: ->", Screen());
        Device.Touch("TouchJoystick", -100, 0);
        Device.Wait(1);
        Device.Release(null);
        Assert.DoesNotContain("WaypointArrow", Screen());

        for (int i = 0; i < 3; i++) Device.Tap("GearShiftButton");
        Device.Hold("ThrustButton");
        Assert.True(WaitFor("LandingPage/Text", 30));
        Assert.Contains("LANDING ON <COLOR=#00B5FF>TARANIS", Messages());
        Continue();
        Assert.Contains("close enough to Taranis", Screen());
        Device.Hold("ThrustButton");
        Assert.True(WaitFor("TradeSellPage/Text", 20));
        Continue();
        Device.Tap("SellTab");
        Device.Hold("ItemList0/Item0/IncrButton");
        Device.Wait(3);
        Device.Release("ItemList0/Item0/IncrButton");
        Device.Tap("ItemList0/Item0/GenericAndSellButton");
        Device.Wait(1);
        Assert.Contains("TradeBuyPage/Text", Screen());
        Continue();
        Device.Tap("BuyTab");
        Device.Tap("ItemList0/Item0/BuyButton");
        Device.Wait(1);
        Assert.Contains("TradeFinishPage/Text", Screen());
        Continue();
        Assert.Equal("Landing", PlayerPrefs.GetString("ftue_state", ""));
        Device.Tap("TradeView/Content/CloseButton");
        Device.Wait(2.5f);
        Assert.Contains("AlmostDonePage/Text", Screen());
        Assert.True(Device.Find("Sylvanus") != null && Device.Find("Gemini A") != null);
        Continue();
        Assert.True(GameController.Instance.FTUEController.FTUECompleted);
        Assert.Contains(Log, line => line.Contains("FTUECompleted"));
    }
}
