/*
 * Narrows the inventory view to ships and adds a panel for the currently equipped ship. The panel
 * is refreshed when the view opens and again whenever the base class repopulates its items, so
 * swapping ships in the list updates it. Closing also asks the menu view to redraw its ship
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipmentView : InventoryView
{
    [SerializeField] private MenuView menuView;
    [SerializeField] private Text equippedShipTitle;
    [SerializeField] private Text equippedShipDescription;
    [SerializeField] private Image equippedShipIcon;
    [SerializeField] private GameObject equippedShipEnchantSparkles;

    [SerializeField] private Image equippedShipClassIcon;
    [SerializeField] private Text equippedShipThrustMultiplier;
    [SerializeField] private Text equippedShipBrakeMultiplier;
    [SerializeField] private Text equippedShipCargoCapacity;

    protected override ItemType ItemTypeToShow => ItemType.Ship;

    protected override void OnOpen(object data)
    {
        base.OnOpen(data);
        UpdateEquippedShipDisplay();
    }

    protected override void OnClose()
    {
        base.OnClose();

        // Just in case we've swapped from the ship slot to another item slot,
        // make sure we render out the current ship after closing this view
        menuView.UpdateShipButtonImage();
    }

    protected override void PopulateWithItems()
    {
        base.PopulateWithItems();
        UpdateEquippedShipDisplay();
    }

    private void UpdateEquippedShipDisplay()
    {
        // The equipped ship is resolved from two sources. The ship table supplies the class,
        // enchantment and stat values, and the owned item for the table entry's reference supplies
        // the colored name, description and icon.
        var equippedShipData = ShipDataTable.Get(InventoryDataManager.EquippedShipReference);
        Item equippedShip = InventoryDataManager.OwnedItemFromReference(equippedShipData.Reference);
        equippedShipTitle.text = "CURRENT SHIP: " + equippedShip.GetColoredName();
        equippedShipDescription.text = equippedShip.Description;
        equippedShipClassIcon.sprite = equippedShipData.Class.Icon();
        equippedShipEnchantSparkles.SetActive(equippedShipData.GetPlayerShipHasAnyEnchantments());

        equippedShipThrustMultiplier.text = "THRUST: " + equippedShipData.GetFormattedThrustMultiplier();
        equippedShipBrakeMultiplier.text = "DECELERATION ABILITY: " + equippedShipData.GetFormattedDecelMultiplier();
        equippedShipCargoCapacity.text = "CARGO HOLD CAPACITY: " + equippedShipData.GetFormattedCargoCapacity();

        // The icon comes from the owned item's icon reference rather than from the ship table.
        equippedShipIcon.sprite = Utilities.ItemSpriteFromIconRef(equippedShip.IconRef);
    }
}
