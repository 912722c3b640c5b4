/*
 * Defines a string key for each achievement and a static dictionary mapping each key to its
 * AchievementData definition, read through Get or the two methods that copy out all keys or all
 * values. Each entry passes its own key again as the Reference, so a definition fetched by value
 * still reports its key. ProgressRequired is 1 for single-event achievements and a target count
 * for cumulative ones, such as 500 profitable sales for Beginner Trader or 1,000,000 for Lifetime
 * Millionaire. The ship purchase entries and the final group supply a before-unlock text, the
 * final group all using "???", while the rest pass null.
 */
using System.Collections.Generic;

public static class AchievementDataTable
{
    /// <summary>
    /// These keys are what lookups and stored progress use; display names can differ from them, for
    /// example BIGGER_SALE is shown as "Huge Sale" and HUGE_SALE as "Massive Sale".
    /// </summary>
    public const string DISCOVERED_AN_ARTIFACT = "discovered_an_artifact";
    public const string DISCOVERED_A_MOON = "discovered_a_moon";
    public const string INTERSTELLAR_SALE = "interstellar_sale";
    public const string SOLD_OUT = "sold_out";
    public const string BIG_SALE = "big_sale";
    public const string BIGGER_SALE = "bigger_sale";
    public const string HUGE_SALE = "huge_sale";
    public const string INTERSTELLAR_JUMP = "interstellar_jump";
    public const string LOOTER = "looter";
    public const string FIRST_SHIP_PURCHASE = "first_ship_purchase";
    public const string UFO_PURCHASE = "ufo_purchase";
    public const string A_CLASS_SHIP_PURCHASE = "a_class_ship_purchase";
    public const string OWN_ALL_SHIPS = "own_all_ships";
    public const string SCIENTIST = "scientist";
    public const string QUESTIONABLE_MORALS = "questionable_morals";
    public const string ARMS_DEALER = "arms_dealer";
    public const string FIRST_SALE = "first_sale";
    public const string BEGINNER_TRADER = "beginner_trader";
    public const string ACCOMPLISHED_TRADER = "accomplished_trader";
    public const string EXPERT_TRADER = "expert_trader";
    public const string LIFETIME_MILLIONAIRE = "lifetime_millionaire";
    public const string ACTUAL_MILLIONAIRE = "actual_millionaire";
    public const string VARIETY = "variety";
    public const string DIVERSIFICATION = "diversification";
    public const string MAGIC_SCROLL = "magic_scroll";
    public const string SHIP_ENCHANT = "ship_enchant";
    public const string DISCOVERED_ALL_PLANETS_SS1 = "discovered_all_planets_ss1";
    public const string DISCOVERED_ALL_PLANETS_SS2 = "discovered_all_planets_ss2";
    public const string DISCOVERED_ALL_PLANETS_SS3 = "discovered_all_planets_ss3";
    public const string DISCOVERED_EVERYTHING_SS1 = "discovered_everything_ss1";
    public const string DISCOVERED_EVERYTHING_SS2 = "discovered_everything_ss2";
    public const string DISCOVERED_EVERYTHING_SS3 = "discovered_everything_ss3";

    /// <summary>
    /// The collection initializer calls Add for each entry, so a repeated key throws during static
    /// initialization and makes the whole class unusable. Dictionary enumeration order is not
    /// defined by contract, so the grouping of entries here does not promise any order from the
    /// GetAll methods.
    /// </summary>
    private static readonly Dictionary<string, AchievementData> Data = new Dictionary<string, AchievementData>
    {
        { FIRST_SALE, new AchievementData(FIRST_SALE, "First Sale", 1, "Make your first sale at a profit", null) },
        { SOLD_OUT, new AchievementData(SOLD_OUT, "Sold Out", 1, "Buy everything that a merchant has to offer", null) },
        { BIG_SALE, new AchievementData(BIG_SALE, "Big Sale", 1, "Make 3,000CR (revenue) at one time by selling one type of item", null) },
        { BIGGER_SALE, new AchievementData(BIGGER_SALE, "Huge Sale", 1, "Make 6,000CR (revenue) at one time by selling one type of item", null) },
        { HUGE_SALE, new AchievementData(HUGE_SALE, "Massive Sale", 1, "Make 9,000CR (revenue) at one time by selling one type of item", null) },
        { INTERSTELLAR_SALE, new AchievementData(INTERSTELLAR_SALE, "Interstellar Sale", 1, "Sell something that was purchased in another star system", null) },
        { INTERSTELLAR_JUMP, new AchievementData(INTERSTELLAR_JUMP, "Interstellar Jump", 1, "Make your first interstellar jump", null) },

        { FIRST_SHIP_PURCHASE, new AchievementData(FIRST_SHIP_PURCHASE, "First Ship Purchase", 1, "Congratulations!", "Purchase your first ship") },
        { UFO_PURCHASE, new AchievementData(UFO_PURCHASE, "UFO Purchase", 1, "Purchase the UFO", "Rumour has it that someone in the Gemini system is selling an old UFO") },
        { A_CLASS_SHIP_PURCHASE, new AchievementData(A_CLASS_SHIP_PURCHASE, "A-Class Ship Purchase", 1, "Congratulations!", "Purchase an A-Class ship") },
        { OWN_ALL_SHIPS, new AchievementData(OWN_ALL_SHIPS, "Ship Collector", 1, "Own every ship", null) },

        { BEGINNER_TRADER, new AchievementData(BEGINNER_TRADER, "Beginner Trader", 500, "Sell 500 items at a profit", null) },
        { ACCOMPLISHED_TRADER, new AchievementData(ACCOMPLISHED_TRADER, "Accomplished Trader", 5000, "Sell 5000 items at a profit", null) },
        { EXPERT_TRADER, new AchievementData(EXPERT_TRADER, "Expert Trader", 50000, "Sell 50,000 items at a profit", null) },
        { LIFETIME_MILLIONAIRE, new AchievementData(LIFETIME_MILLIONAIRE, "Lifetime Millionaire", 1000000, "Make 1,000,000CR in lifetime earnings", null) },
        { ACTUAL_MILLIONAIRE, new AchievementData(ACTUAL_MILLIONAIRE, "Actual Millionaire", 1, "Have 1,000,000CR at one time", null) },
        { VARIETY, new AchievementData(VARIETY, "Variety", 8, "Sell 8 different types of items at a profit", null) },
        { DIVERSIFICATION, new AchievementData(DIVERSIFICATION, "Diversification", 12, "Sell 12 different types of items at a profit", null) },

        { DISCOVERED_A_MOON, new AchievementData(DISCOVERED_A_MOON, "Explorer I", 1, "Discover a moon", null) },
        { DISCOVERED_AN_ARTIFACT, new AchievementData(DISCOVERED_AN_ARTIFACT, "Explorer II", 1, "Discover an artifact", null) },
        { DISCOVERED_ALL_PLANETS_SS1, new AchievementData(DISCOVERED_ALL_PLANETS_SS1, "Accomplished Explorer (Gemini)", 1, "Discover all planets in the Gemini system", null) },
        { DISCOVERED_ALL_PLANETS_SS2, new AchievementData(DISCOVERED_ALL_PLANETS_SS2, "Accomplished Explorer (Alaz)", 1, "Discover all planets in the Alaz system", null) },
        { DISCOVERED_ALL_PLANETS_SS3, new AchievementData(DISCOVERED_ALL_PLANETS_SS3, "Accomplished Explorer (Uorosar)", 1, "Discover all planets in the Uorosar system", null) },

        { MAGIC_SCROLL, new AchievementData(MAGIC_SCROLL, "Supernatural", 1, "Acquire a magic scroll", "???") },
        { SHIP_ENCHANT, new AchievementData(SHIP_ENCHANT, "Ship Upgrade", 1, "Have a ship enchanted on Eos", "???") },
        { LOOTER, new AchievementData(LOOTER, "Looter", 5, "Loot from 5 different artifacts", "???") },
        { SCIENTIST, new AchievementData(SCIENTIST, "Scientist", 25, "Collect 25 X-Bacteria from their natural habitat", "???") },
        { QUESTIONABLE_MORALS, new AchievementData(QUESTIONABLE_MORALS, "Questionable Morals", 25, "Sell 25 narcotics", "???") },
        { ARMS_DEALER, new AchievementData(ARMS_DEALER, "Arms Dealer", 50, "Sell 50 weapons", "???") },
        { DISCOVERED_EVERYTHING_SS1, new AchievementData(DISCOVERED_EVERYTHING_SS1, "Master Explorer (Gemini)", 1, "Discover everything in the Gemini system", "???") },
        { DISCOVERED_EVERYTHING_SS2, new AchievementData(DISCOVERED_EVERYTHING_SS2, "Master Explorer (Alaz)", 1, "Discover everything in the Alaz system", "???") },
        { DISCOVERED_EVERYTHING_SS3, new AchievementData(DISCOVERED_EVERYTHING_SS3, "Master Explorer (Uorosar)", 1, "Discover everything in the Uorosar system", "???") },
    };

    /// <summary>
    /// Unlike ShipDataTable.Get, this uses the indexer directly: an unknown key throws
    /// KeyNotFoundException and a null key throws ArgumentNullException instead of returning null.
    /// </summary>
    public static AchievementData Get(string reference)
    {
        return Data[reference];
    }

    public static List<string> GetAllReferences()
    {
        // Copies the keys into a new list, so callers may sort or edit it without touching the
        // table.
        return new List<string>(Data.Keys);
    }

    public static List<AchievementData> GetAllData()
    {
        // The list is a new copy, but the AchievementData objects in it are the shared instances;
        // their private setters keep callers from changing them.
        return new List<AchievementData>(Data.Values);
    }

}
