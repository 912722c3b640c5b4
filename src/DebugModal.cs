/// <summary>
/// Debug menu whose public methods each either flip a static flag or forward to a Cheats method.
/// ShowFPS and ShowLogsInMessageArea are static, so their values are shared by every instance and
/// can be read anywhere without a reference to the modal. ToggleFPS and ToggleShowLogsInMessageArea
/// flip them by XOR with true. Every other method does no work of its own and calls the Cheats
/// method of matching name, covering god mode, trader time scales, the various grants, achievement
/// progress, discovering the current system and completing the FTUE.
/// </summary>
public class DebugModal : SubView {

    public static bool ShowFPS { get; set; }
    public static bool ShowLogsInMessageArea { get; set; }

    public void ToggleFPS() {
        ShowFPS ^= true;
    }

    public void ToggleShowLogsInMessageArea() {
        ShowLogsInMessageArea ^= true;
    }

    public void ToggleGodMode() {
        Cheats.ToggleGodMode();
    }

    public void Set1xTraderTime() {
        Cheats.Set1xTraderTime();
    }

    public void Set60xTraderTime() {
        Cheats.Set60xTraderTime();
    }

    public void Set3600xTraderTime() {
        Cheats.Set3600xTraderTime();
    }

    public void GrantLotsOfItems() {
        Cheats.GrantLotsOfItems();
    }

    public void GrantMagicScrolls() {
        Cheats.GrantMagicScrolls();
    }

    public void GrantUFO() {
        Cheats.GrantUFO();
    }

    public void GrantSparrow() {
        Cheats.GrantSparrow();
    }

    public void GrantParrot() {
        Cheats.GrantParrot();
    }

    public void GrantCrow() {
        Cheats.GrantCrow();
    }

    public void GrantFalcon() {
        Cheats.GrantFalcon();
    }

    public void GrantCondor() {
        Cheats.GrantCondor();
    }

    public void Grant1KCurrency() {
        Cheats.Grant1KCurrency();
    }

    public void Grant100HardCurrency() {
        Cheats.Grant100HardCurrency();
    }

    public void Grant100XP() {
        Cheats.Grant100XP();
    }
    
    public void CompleteFirstTwoAchievements() {
        Cheats.CompleteFirstTwoAchievements();
    }

    public void CompleteAllAchievements() {
        Cheats.CompleteAllAchievements();
    }

    public void AddProgressToAchievements() {
        Cheats.AddProgressToNonBooleanAchievements();
    }

    public void DiscoverEverythingInCurrentSystem() {
        Cheats.DiscoverEverythingInCurrentSystem();
    }

    public void CompleteFTUE() {
        Cheats.CompleteFTUE();
    }
}
