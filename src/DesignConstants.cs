/*
 * Gathers tuning values for jump cooldown, level scaling, discovery XP, rewards, the player's
 * starting state and per-rarity enchant thresholds as static members of one class. INITIAL_SHIP is
 * read from ShipDataTable while this class initializes, so that table must contain the Sparrow
 * entry; otherwise Get returns null and reading .Item throws, failing initialization of this whole
 * class.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignConstants
{
    /// <summary>
    /// Hours, minutes, seconds: a two-minute cooldown.
    /// </summary>
    public static readonly TimeSpan JUMP_COOLDOWN = new TimeSpan(0, 2, 0);
    public const int BASE_LEVEL_SCALE = 1300;
    public const float LEVEL_SCALE = 120;
    public const float LEVEL_CURVE = 1.07f;

    public const int XP_FOR_DISCOVERY_S = 400;
    public const int XP_FOR_DISCOVERY_M = 500;
    public const int XP_FOR_DISCOVERY_L = 750;
    public const int XP_FOR_DISCOVERY_SOLAR_SYSTEM = 1000;

    public const int HARD_CURRENCY_REWARD_FOR_LEVEL_UP = 25;


    public static readonly Item INITIAL_SHIP = ShipDataTable.Get(ShipDataTable.SHIP_SPARROW_REF).Item;

    public static readonly List<Item> INITIAL_ITEMS = new List<Item>
    {
        new Item("water", ItemType.Commodity, "Water", string.Empty, Rarity.Common, 50)
    };

    public static readonly string INITIAL_SOLAR_SYSTEM = "SolarSystem1";
    public static readonly int INITIAL_CURRENCY = 0;
    public static readonly int INITIAL_HARD_CURRENCY = 0;
    /// <summary>
    /// The quaternion components square-sum to 0.36 + 0.64 = 1, so it is a valid unit rotation
    /// about the Y axis of about 73.7 degrees; the Quaternion constructor does not normalize, so
    /// edits must keep unit length.
    /// </summary>
    public static readonly PositionAndRotation INITIAL_POSITION = new PositionAndRotation(new Vector3(982918, 0, -622482f),
        new Quaternion(0, -0.6f, 0, -0.8f));

    public static readonly Item HARD_CURRENCY_ITEM = new Item("hard_currency", ItemType.HardCurrency, "Star Chart Piece",
        "Use these to unlock new solar systems", Rarity.Epic);

    public static readonly Item MAGIC_SCROLL_CARGO = new Item("magic_scroll_cargo", ItemType.Commodity, 
        "Scroll of Holding", "It glows softly. Perhaps there is a use for it.", Rarity.Epic);

    public static readonly Item MAGIC_SCROLL_THRUST = new Item("magic_scroll_thrust", ItemType.Commodity, 
        "Scroll of Agility", "It glows softly. Perhaps there is a use for it.", Rarity.Epic);

    /// <summary>
    /// These two are ordinary static fields, not const or readonly, so any code can change them at
    /// runtime.
    /// </summary>
    public static int CARGO_ENCHANT_AMOUNT = 40;
    public static float THRUST_ENCHANT_AMOUNT = 0.5f;
    public const float DEFAULT_TRADER_TIME_MULTIPLIER = 3f;

    /// <summary>
    /// Minimum values per rarity rise from Uncommon to Rare to Epic for thrust, deceleration and
    /// cargo alike.
    /// </summary>
    public const float UNCOMMON_THRUST_MULTIPLIER_MIN = 1.5f;
    public const float RARE_THRUST_MULTIPLIER_MIN = 2.5f;
    public const float EPIC_THRUST_MULTIPLIER_MIN = 3.5f;
    public const float UNCOMMON_DECEL_MULTIPLIER_MIN = 1.025f;
    public const float RARE_DECEL_MULTIPLIER_MIN = 1.2f;
    public const float EPIC_DECEL_MULTIPLIER_MIN = 1.6f;

    public const int UNCOMMON_CARGO_MIN = 100;
    public const int RARE_CARGO_MIN = 200;
    public const int EPIC_CARGO_MIN = 300;
}
