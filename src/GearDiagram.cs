/*
 * Displays the ship's selected thruster gear and which gears the ship can use. SetGear updates the
 * label, colour, handle position and gear-button sprite for one of four thruster types.
 * SetDiagramType swaps the background diagram image. The serialized per-gear lists are indexed 0
 * to 3 in the order docking, cruising, ion, warp, so each needs at least four entries in that
 * order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GearDiagram : MonoBehaviour {
    [SerializeField]
    private Image gearChangeButtonImage;
    [SerializeField]
    private Text gearText;
    [SerializeField]
    private Image diagram;
    [SerializeField]
    private Image handle;
    /// <summary>
    /// Index per gear as in SetGear. The handle is moved to the world position of the matching
    /// marker.
    /// </summary>
    [SerializeField]
    private List<RectTransform> handlePositions;
    [SerializeField]
    private List<Color> gearColors;
    [SerializeField]
    private List<Sprite> gearButtonSprites;
    [SerializeField]
    private Sprite noIonSprite;
    [SerializeField]
    private Sprite noWarpSprite;
    [SerializeField]
    private Sprite allAvailableGearsSprite;

    public void SetGear(PlayerShip.ThrusterType gear) {
        // Thruster types not listed here leave the display unchanged.
        switch (gear) {
            case PlayerShip.ThrusterType.RegularThrusters:
                gearText.text = "DOCKING THRUSTERS";
                gearText.color = gearColors[0];
                handle.color = Color.white;
                handle.rectTransform.position = handlePositions[0].position;
                gearChangeButtonImage.sprite = gearButtonSprites[0];
                break;
            case PlayerShip.ThrusterType.PowerThrusters:
                gearText.text = "CRUISING THRUSTERS";
                gearText.color = gearColors[1];
                handle.color = Color.white;
                handle.rectTransform.position = handlePositions[1].position;
                gearChangeButtonImage.sprite = gearButtonSprites[1];
                break;
            case PlayerShip.ThrusterType.SubWarpDrive:
                gearText.text = "ION DRIVE";
                gearText.color = gearColors[2];
                handle.color = Color.white;
                handle.rectTransform.position = handlePositions[2].position;
                gearChangeButtonImage.sprite = gearButtonSprites[2];
                break;
            case PlayerShip.ThrusterType.WarpDrive:
                gearText.text = "WARP DRIVE";
                gearText.color = gearColors[3];
                // Only warp drive tints the handle with its gear colour; the other gears reset it
                // to white.
                handle.color = gearColors[3];
                handle.rectTransform.position = handlePositions[3].position;
                gearChangeButtonImage.sprite = gearButtonSprites[3];
                break;
        }
    }

    /// <summary>
    /// Which gears are usable, each mapped to one diagram sprite in SetDiagramType.
    /// </summary>
    public enum DiagramType {
        AllGearsAvailable,
        WarpNotAvailable,
        WarpAndIonNotAvailable
    }

    public void SetDiagramType(DiagramType type) {
        switch (type) {
            case DiagramType.AllGearsAvailable:
                diagram.sprite = allAvailableGearsSprite;
                break;
            case DiagramType.WarpNotAvailable:
                diagram.sprite = noWarpSprite;
                break;
            case DiagramType.WarpAndIonNotAvailable:
                diagram.sprite = noIonSprite; 
                break;
        }
    }
}
