/*
 * Static shortcuts that each forward to one game system. They grant currency, XP, items and ships
 * through InventoryDataManager, flip static cheat flags on the ship, gravity, star chart and
 * traders, move the player ship next to a named body, and push achievement progress. None of these
 * methods checks the build type itself.
 */
using System.Linq;
using UnityEngine;

public static class Cheats {
    public static void CompleteFTUE() {
        GameController.Instance.FTUEController.SetGameState(FTUEState.Done);
    }

    public static void Grant1MCurrency() {
        InventoryDataManager.ChangeCurrency(1000000);
    }

    public static void Grant1KCurrency() {
        InventoryDataManager.ChangeCurrency(1000);
    }

    public static void Grant100Currency() {
        InventoryDataManager.ChangeCurrency(100);
    }

    public static void Grant1KHardCurrency() {
        InventoryDataManager.ChangeHardCurrency(1000);
    }
    
    public static void Grant100HardCurrency() {
        InventoryDataManager.ChangeHardCurrency(100);
    }

    public static void GrantLotsOfItems() {
        // Each commodity is built fresh with the same type, rarity and final argument of 50, and
        // granted with the same two counts, so only the reference and display name differ.
        InventoryDataManager.GrantItem(new Item("sand", ItemType.Commodity, "Sand", string.Empty, Rarity.Trash, 50), 10, 1);
        InventoryDataManager.GrantItem(new Item("oil", ItemType.Commodity, "Oil", string.Empty, Rarity.Trash, 50), 10, 1);
        InventoryDataManager.GrantItem(new Item("methane", ItemType.Commodity, "Methane", string.Empty, Rarity.Trash, 50), 10, 1);
        InventoryDataManager.GrantItem(new Item("food", ItemType.Commodity, "Food", string.Empty, Rarity.Trash, 50), 10, 1);
        InventoryDataManager.GrantItem(new Item("weapons", ItemType.Commodity, "Weapons", string.Empty, Rarity.Trash, 50), 10, 1);
        InventoryDataManager.GrantItem(new Item("narcotics", ItemType.Commodity, "Narcotics", string.Empty, Rarity.Trash, 50), 10, 1);
        InventoryDataManager.GrantItem(new Item("slime", ItemType.Commodity, "Slime", string.Empty, Rarity.Trash, 50), 10, 1);
        InventoryDataManager.GrantItem(new Item("water", ItemType.Commodity, "Water", string.Empty, Rarity.Trash, 50), 10, 1);
        InventoryDataManager.GrantItem(new Item("vegetation", ItemType.Commodity, "Vegetation", string.Empty, Rarity.Trash, 50), 10, 1);
        InventoryDataManager.GrantItem(new Item("ice", ItemType.Commodity, "Ice", string.Empty, Rarity.Trash, 50), 10, 1);
        InventoryDataManager.GrantItem(new Item("technology", ItemType.Commodity, "Technology", string.Empty, Rarity.Trash, 50), 10, 1);
    }

    public static void GrantUFO() {
        // Ships are looked up by reference in ShipDataTable, and their item is granted with
        // arguments 1 and 0, unlike the commodities' 10 and 1.
        InventoryDataManager.GrantItem(ShipDataTable.Get("ship.ufo").Item, 1, 0);
    }

    public static void GrantSparrow() {
        InventoryDataManager.GrantItem(ShipDataTable.Get("ship.sparrow").Item, 1, 0);
    }

    public static void GrantParrot() {
        InventoryDataManager.GrantItem(ShipDataTable.Get("ship.parrot").Item, 1, 0);
    }

    public static void GrantCrow() {
        InventoryDataManager.GrantItem(ShipDataTable.Get("ship.crow").Item, 1, 0);
    }

    public static void GrantFalcon() {
        InventoryDataManager.GrantItem(ShipDataTable.Get("ship.falcon").Item, 1, 0);
    }

    public static void GrantCondor() {
        InventoryDataManager.GrantItem(ShipDataTable.Get("ship.condor").Item, 1, 0);
    }

    public static void EnchantCurShipCargo10() {
        EnchantHelper.EnchantCurrentShipCargo(10);
    }

    public static void EnchantCurShipThrust1() {
        EnchantHelper.EnchantCurrentShipThrust(1f);
    }

    public static void GrantMagicScrolls() {
        // The scroll items copy every field from the design constants except the final argument,
        // which is set to 5.
        InventoryDataManager.GrantItem(new Item(
            DesignConstants.MAGIC_SCROLL_CARGO.IconRef,
            DesignConstants.MAGIC_SCROLL_CARGO.Type,
            DesignConstants.MAGIC_SCROLL_CARGO.Name,
            DesignConstants.MAGIC_SCROLL_CARGO.Description,
            DesignConstants.MAGIC_SCROLL_CARGO.Rarity,
            5), 5, 1);

        InventoryDataManager.GrantItem(new Item(
            DesignConstants.MAGIC_SCROLL_THRUST.IconRef,
            DesignConstants.MAGIC_SCROLL_THRUST.Type,
            DesignConstants.MAGIC_SCROLL_THRUST.Name,
            DesignConstants.MAGIC_SCROLL_THRUST.Description,
            DesignConstants.MAGIC_SCROLL_THRUST.Rarity,
            5), 5, 1);
    }

    public static void Grant100XP() {
        InventoryDataManager.GrantXP(100);
    }

    public static void Grant1kXP() {
        InventoryDataManager.GrantXP(1000);
    }

    public static void Grant1mXP() {
        InventoryDataManager.GrantXP(1000000);
    }

    public static void LevelUp() {
        // Grants exactly the missing amount: with XP 250 and 400 needed for the next level, 150 is
        // granted. The modal is then opened directly from here.
        var xpExtraNeeded = InventoryDataManager.XPForNextLevel - InventoryDataManager.XP;
        InventoryDataManager.GrantXP(xpExtraNeeded);
        GameController.Instance.SubviewController.ShowLevelUpModal();
    }

    public static void Toggle50xThrusterSpeed() {
        // Only an exact 1 switches to 50; any other value, including 50, resets it to 1.
        PlayerShip.CheatSpeedMultiplier = PlayerShip.CheatSpeedMultiplier == 1f ? 50f : 1f;
    }

    public static void ToggleNoSpeedLimits() {
        // XOR with true flips the flag on each call.
        PlayerShip.CheatNoSpeedLimits ^= true;
    }

    public static void ToggleNoGravity() {
        CelestialBody.CheatNoGravity ^= true;
    }
    public static void ToggleNoJumpCooldown() {
        GalaxyStarChart.CheatNoJumpCooldown ^= true;
    }

    public static void DiscoverEverythingInCurrentSystem() {
        Object.FindObjectsOfType<CelestialBody>().ToList().ForEach(body => body.DebugDiscover());
    }

    public static void ToggleGodMode() {
        // Each flag flips on its own, so one that was already on before this call ends up off
        // while the others turn on.
        Toggle50xThrusterSpeed();
        ToggleNoSpeedLimits();
        ToggleNoGravity();
        ToggleNoJumpCooldown();
    }

    public static void Set1xTraderTime() {
        // These three methods write different values to the same static override, so the last one
        // called wins.
        TradingEntity.OverrideTimescale = 1;
    }

    public static void Set60xTraderTime() {
        TradingEntity.OverrideTimescale = 60;
    }

    public static void Set3600xTraderTime() {
        TradingEntity.OverrideTimescale = 3600;
    }

    public static void WarpToSylvanus() {
        // The names go to GameObject.Find, so each must match a scene object's name exactly,
        // including the space in "Gemini A".
        WarpTo("Sylvanus");
    }

    public static void WarpToEshu() {
        WarpTo("Eshu");
    }

    public static void WarpToTaranis() {
        WarpTo("Taranis");
    }

    public static void WarpToFortuna() {
        WarpTo("Fortuna");
    }

    public static void WarpToProximus() {
        WarpTo("Proximus");
    }

    public static void WarpToDelphin() {
        WarpTo("Delphin");
    }

    public static void WarpToGaleane() {
        WarpTo("Galeane");
    }

    public static void WarpToGeminiA() {
        WarpTo("Gemini A");
    }

    public static void WarpToKerberos() {
        WarpTo("Kerberos");
    }

    public static void WarpToAcheron() {
        WarpTo("Acheron");
    }

    public static void WarpToTitania() {
        WarpTo("Titania");
    }
    
    public static void WarpToLucina() {
        WarpTo("Lucina");
    }

    public static void WarpToNasflora() {
        WarpTo("Nasflora");
    }

    public static void WarpToEos() {
        WarpTo("Eos");
    }

    public static void WarpToNyx() {
        WarpTo("Nyx");
    }

    public static void CompleteFirstTwoAchievements() {
        // Takes the first two references in the order GetAllReferences returns them and adds each
        // one's full requirement.
        var firstAchievement = AchievementDataTable.Get(AchievementDataTable.GetAllReferences().First());
        var secondAchievement = AchievementDataTable.Get(AchievementDataTable.GetAllReferences().Second());
        AchievementsHelper.AddProgress(firstAchievement.Reference, firstAchievement.ProgressRequired);
        AchievementsHelper.AddProgress(secondAchievement.Reference, secondAchievement.ProgressRequired);
    }

    public static void CompleteAllAchievements() {
        AchievementDataTable.GetAllData().ForEach(a => AchievementsHelper.AddProgress(a.Reference, a.ProgressRequired));
    }

    public static void AddProgressToNonBooleanAchievements() {
        AchievementDataTable.GetAllData().ForEach(a => {
            // Adds a third of the requirement, rounded down: 10 gives 3, while any requirement
            // below 3 gives 0, so one-step achievements get no progress.
            var amt = (int)Mathf.Floor(a.ProgressRequired / 3f);
            AchievementsHelper.AddProgress(a.Reference, amt);
        });
    }

    private static void WarpTo(string name) {
        // GameObject.Find returns null when no active object has the name, and the ship then stays
        // where it is. The method also does nothing when no player ship exists.
        var go = GameObject.Find(name);
        if (go == null || PlayerShip.Instance == null) {
            return;
        }
        var celestialBody = go.GetComponent<CelestialBody>();
        // The ship is placed five interaction distances along +x from the body, with y and z
        // unchanged. An InteractDistance of 4 puts it 20 units away.
        var displ = celestialBody.InteractDistance * 5f;
        var nextPoint = new Vector3(go.transform.position.x + displ, go.transform.position.y, go.transform.position.z);
        PlayerShip.Instance.transform.position = nextPoint;
    }
}
