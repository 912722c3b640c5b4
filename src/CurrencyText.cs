/*
 * Shows one amount, either soft currency, hard currency or cargo capacity, picked by the
 * serialized type, with or without a label prefix. Start sets the matching icon once. Update
 * rebuilds the string every frame but writes it to the Text only when it differs from the previous
 * frame's string.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrencyText : MonoBehaviour {

    public enum CurrencyType {
        SoftCurrency,
        HardCurrency,
        CargoHold,
        CargoHoldWithLabel,
        SoftCurrencyWithLabel,
        HardCurrencyWithLabel
    };

    [SerializeField] private Text text;
    [SerializeField] private Image icon;
    [SerializeField] private CurrencyType currencyType;

    /// <summary>
    /// These hold this frame's string and the previous frame's string for the change check.
    /// </summary>
    string amount;
    string lastAmount;

	void Update () {
        switch (currencyType) {
        case CurrencyType.SoftCurrency:
            amount = Utilities.FormatCurrency(InventoryDataManager.Currency);
            break;
        case CurrencyType.SoftCurrencyWithLabel:
            // Only the number is coloured; the label prefix stays plain.
            amount = "CREDITS: " + Utilities.FormatCurrency(InventoryDataManager.Currency).Color(UIMessage.ORANGE);
            break;
        case CurrencyType.HardCurrency:
            amount = Utilities.FormatCurrency(InventoryDataManager.HardCurrency);
            break;
        case CurrencyType.HardCurrencyWithLabel:
            amount = "STAR CHART PIECES: " + Utilities.FormatCurrency(InventoryDataManager.HardCurrency).Color(UIMessage.PURPLE);
            break;
        case CurrencyType.CargoHold:
            amount = Utilities.GetColoredCargoCapacityString();
            break;
        case CurrencyType.CargoHoldWithLabel:
            amount = "CAPACITY: " + Utilities.GetColoredCargoCapacityString();
            break;
        }

        // Strings are compared by value; lastAmount starts as null, so the first frame always
        // writes.
        if (lastAmount != amount) {
            text.text = amount;
        }

        lastAmount = amount;
    }

    void Start() {
        // Labelled and unlabelled types share the same icon.
        switch (currencyType) {
        case CurrencyType.SoftCurrency:
        case CurrencyType.SoftCurrencyWithLabel:
            icon.sprite = Utilities.GetSoftCurrencyIcon();
            break;
        case CurrencyType.HardCurrency:
        case CurrencyType.HardCurrencyWithLabel:
            icon.sprite = Utilities.GetHardCurrencyIcon();
            break;
        case CurrencyType.CargoHold:
        case CurrencyType.CargoHoldWithLabel:
            icon.sprite = Utilities.GetCargoIcon();
            break;
        }
    }

}
