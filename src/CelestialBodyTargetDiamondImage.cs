/*
 * Holds one diamond image whose sprite follows the body's discovered state and whose colour
 * follows its targeted state; the owning marker sets these two independently.
 */
using UnityEngine;
using UnityEngine.UI;

public class CelestialBodyTargetDiamondImage : MonoBehaviour {

    [SerializeField] private Image image;
    [SerializeField] private Sprite discoveredSprite;
    [SerializeField] private Sprite undiscoveredSprite;
    [SerializeField] private Color defaultColor;
    [SerializeField] private Color targetedColor;

    public void SetUseDefaultColor() {
        image.color = defaultColor;
    }

    public void SetUseTargetedColor() {
        image.color = targetedColor;
    }

    public void SetUseDiscoveredIcon(bool discovered) {
        image.sprite = discovered ? discoveredSprite : undiscoveredSprite;
    }

}
