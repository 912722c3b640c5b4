/*
 * Maps ship reference strings to ShipData definitions in a static dictionary, each definition
 * carrying the Item that represents the ship, whose id reuses the same reference string.
 * DesignConstants reads the starting ship through Get, and the star chart reads the equipped
 * ship's data through it. Unlike AchievementDataTable.Get, this Get returns null for an unknown
 * reference rather than throwing.
 */
using System.Collections.Generic;

public static class ShipDataTable
{
    
    /// <summary>
    /// Keys need not match display names: SHIP_SPARROW_REF shows as "Robin MK1" and SHIP_CROW_REF
    /// as "Raven R1".
    /// </summary>
    public const string SHIP_UFO_REF = "ship.ufo";
    public const string SHIP_SPARROW_REF = "ship.sparrow";
    public const string SHIP_PARROT_REF = "ship.parrot";
    public const string SHIP_CROW_REF = "ship.crow";
    public const string SHIP_FALCON_REF = "ship.falcon";
    public const string SHIP_CONDOR_REF = "ship.condor";

    /// <summary>
    /// The UFO and Sparrow items pass no Rarity argument and take Item's default, while the others
    /// pass Uncommon, Rare or Epic; a repeated key would throw while the class initializes.
    /// </summary>
    private static readonly Dictionary<string, ShipData> Data = new Dictionary<string, ShipData>
    {
        { SHIP_UFO_REF,
            new ShipData(SHIP_UFO_REF, 
                ShipData.ClassType.C, 
                0.7f,
                0.8f,
                120,
                false,
                new Item(SHIP_UFO_REF, 
                    ItemType.Ship, 
                    "UFO U-144",
                    "Ancient technology; not very fast"))
        },

        { SHIP_SPARROW_REF,
            new ShipData(SHIP_SPARROW_REF,
                ShipData.ClassType.C,
                1.0f,
                1.0f,
                80,
                true,
                new Item(SHIP_SPARROW_REF,
                    ItemType.Ship,
                    "Robin MK1",
                    "It's seen better days..."))
        },

        { SHIP_PARROT_REF,
            new ShipData(SHIP_PARROT_REF,
                ShipData.ClassType.B,
                1.8f,
                1.05f,
                120,
                true,
                new Item(SHIP_PARROT_REF,
                    ItemType.Ship,
                    "Parrot A34",
                    "A few dents, but it looks reliable",
                    Rarity.Uncommon))
        },

        { SHIP_CROW_REF,
            new ShipData(SHIP_CROW_REF,
                ShipData.ClassType.B,
                3.4f,
                1.4f,
                140,
                true,
                new Item(SHIP_CROW_REF,
                    ItemType.Ship,
                    "Raven R1",
                    "This must have been a smuggler's ship",
                    Rarity.Rare))
        },

        { SHIP_FALCON_REF,
            new ShipData(SHIP_FALCON_REF,
                ShipData.ClassType.A,
                6.5f,
                2.0f,
                220,
                true,
                new Item(SHIP_FALCON_REF,
                    ItemType.Ship,
                    "Falcon MK2",
                    "State-of-the-art and extremely fast",
                    Rarity.Epic))
        },

        { SHIP_CONDOR_REF,
            new ShipData(SHIP_CONDOR_REF,
                ShipData.ClassType.A,
                3.2f,
                0.4f,
                460,
                true,
                new Item(SHIP_CONDOR_REF,
                    ItemType.Ship,
                    "Condor MK2",
                    "Cumbersome, but plenty of room for cargo",
                    Rarity.Epic))
        }
    };

    public static int TotalShips
    {
        // Counts dictionary entries, six with the current table.
        get { return Data.Keys.Count; }
    } 

    /// <summary>
    /// The ContainsKey check turns a missing reference into a null return; a null reference still
    /// throws ArgumentNullException from ContainsKey, and callers that dereference the result must
    /// handle null themselves.
    /// </summary>
    public static ShipData Get(string reference)
    {
        if (!Data.ContainsKey(reference))
        {
            return null;
        }

        return Data[reference];
    }
}
