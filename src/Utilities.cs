/*
 * Shared static helpers for debug input, random numbers, vector math, UI text formatting, player
 * prefs, time and resource loading. Distance and speed text goes through scaleUnitsM and then the
 * metric or imperial branch, both chosen by SettingsDataStore. Celestial body descriptions hide
 * the names of undiscovered bodies using the bracket regex and saved discovery state.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using System.Text.RegularExpressions;

public static class Utilities
{
    public enum Axis { X, Y, Z, W };
    private const float LARGE_DISTANCE_THRESHOLD = 10000;
    /// <summary>
    /// Lazily matches each bracketed span on its own, so "[A] and [B]" yields two matches rather
    /// than one.
    /// </summary>
    private static readonly Regex BODY_NAME_IN_DESCRIPTION_REGEX = new Regex(@"\[(.*?)\]");

    public static void LogWarning(string message)
    {
        Debug.Log(Extensions.Color("[WARNING]: ", UIMessage.RED) + message);
    }

    public static bool DebugGetKey(string keycode)
    {
        // Outside debug builds key queries always report false.
        if (!BuildSettings.DEBUG_BUILD) return false;
        return Input.GetKey(keycode);
    }

    public static bool DebugGetKeyDown(string keycode)
    {
        if (!BuildSettings.DEBUG_BUILD) return false;
        return Input.GetKeyDown(keycode);
    }

    public static void SafeInvoke(UnityAction action)
    {
        if (action == null) return;
        action.Invoke();
    }

    public static void SafeInvoke<T>(UnityAction<T> action, T param)
    {
        if (action == null) return;
        action.Invoke(param);
    }

    public static int ChanceOfZero(float chanceOfZero, int numberOtherwise)
    {
        // Random.value lies in 0 to 1, so a chance of 0.3 returns 0 about 30% of the time, and a
        // chance of 0 or less never does.
        if (UnityEngine.Random.value < chanceOfZero) return 0;
        return numberOtherwise;
    }

    public static Vector3 AverageVector3(Vector3[] vectors)
    {
        float x = 0, y = 0, z = 0;
        foreach (var vec in vectors)
        {
            x += vec.x;
            y += vec.y;
            z += vec.z;
        }
        // An empty array gives 0/0 in float division, so every component is NaN rather than an
        // exception.
        return new Vector3(x / vectors.Length, y / vectors.Length, z / vectors.Length);
    }

    public static bool IsCBetweenAB(Vector3 A, Vector3 B, Vector3 C)
    {
        // True when C's projection onto line AB falls strictly between A and B; for example, A
        // (0,0,0), B (10,0,0), C (5,3,0) gives both dots negative.
        return Vector3.Dot((B - A).normalized, (C - B).normalized) < 0 && Vector3.Dot((A - B).normalized, (C - A).normalized) < 0;
    }

    public static int RandomInt(int low, int high)
    {
        // The integer overload of Random.Range excludes its maximum, so high + 1 makes high
        // reachable; RandomInt(1, 3) returns 1, 2 or 3.
        return Mathf.RoundToInt(UnityEngine.Random.Range(low, high + 1));
    }

    public static string GetColoredCargoCapacityString()
    {
        var maxCargo = InventoryDataManager.CargoCapacity;
        var cargoCount = InventoryDataManager.CargoCount;
        float cargoPercentage = (float)cargoCount / maxCargo;
        // Full or over capacity is red, above 70% orange, otherwise green; 8 of 10 gives 0.8, so
        // orange.
        var color = maxCargo <= cargoCount ? UIMessage.RED :
                    cargoPercentage > 0.7f ? UIMessage.ORANGE
                                        : UIMessage.GREEN;
        return $"<color={color}>{cargoCount} / {maxCargo}</color>";
    }

    // Make string all caps and remove ~; a part enclosed by two ~ is made lower case
    public static string FormatMessageForUI(string message)
    {
        message = message.ToUpper();
        var words = message.Split('~');
        // Only exactly two tildes lowercase the middle part, so "hello ~world~" becomes "HELLO
        // world"; any other count just drops the tildes.
        if (words.Length == 3)
        {
            words[1] = words[1].ToLower();
        }
        message = string.Empty;
        foreach (var word in words)
        {
            message += word;
        }
        return message;
    }

    public static string FormatListWithEndingConjunction(List<string> items, string conjunction)
    {
        var builder = new StringBuilder();
        for (int i = 0; i < items.Count; i++)
        {
            // Produces "a, b, and c" for three items, "a, and b" for two, "a" for one and an empty
            // string for none.
            if (i == items.Count - 1 && items.Count != 1)
            {
                builder.Append(", ");
                builder.Append(conjunction);
                builder.Append(" ");
                builder.Append(items[i]);
                break;
            }
            else if (i == 0)
            {
                builder.Append(items[i]);
            }
            else
            {
                builder.Append(", ");
                builder.Append(items[i]);
            }
        }
        return builder.ToString();
    }

    public static string FormatMultiplier(float multiplier)
    {
        double unrounded = Math.Round(multiplier, 2);
        double rounded = Math.Round(multiplier);
        // 2 gives "2.0x" and 1.5 gives "1.5x", because only whole values get ".0" appended.
        string retString = rounded == unrounded ? unrounded.ToString() + ".0" : unrounded.ToString();
        return retString + "x";
    }

    public static string FormatSpeed(float speed)
    {
        return FormatDistance(speed) + "/s";
    }

    public static string FormatDistance(float dist)
    {
        float finalDist = scaleUnitsM(dist);

        if (SettingsDataStore.MetricUnits)
        {
            // Exactly 1000 stays in metres as "1,000m"; above it kilometres are rounded to a whole
            // number, so 2400 gives "2km".
            if (finalDist > 1000)
            {
                return FormatLargeValues(Mathf.Round(finalDist / 1000f)) + "km";
            }
            else return FormatLargeValues(finalDist) + "m";
        }
        else // Empire Units
        {
            // With 3.281 feet per metre, 2000 units becomes about 6562 feet, over a mile, and
            // shows as "1mi".
            float dDistInFeet = finalDist * 3.281f;
            if (dDistInFeet > 5280)
            {
                return FormatLargeValues(Mathf.Round(dDistInFeet / 5280f)) + "mi";
            }
            return FormatLargeValues(dDistInFeet) + "ft";
        }
    }

    public static string FormatLargeValues(float value)
    {
        // Rounds to a whole number with group separators, so 12345.6 gives "12,346".
        return value.ToString("#,##0");
    }

    public static void PlayerPrefsSetBool(string key, bool val)
    {
        int intVal = val ? 1 : 0;
        PlayerPrefs.SetInt(key, intVal);
    }

    public static bool PlayerPrefsGetBool(string key, bool defaultBool = false)
    {
        int intDefault = defaultBool ? 1 : 0;
        int intVal = PlayerPrefs.GetInt(key, intDefault);
        // Any stored nonzero integer reads as true.
        if (intVal == 0) return false;
        return true;
    }

    public static string FormatCurrency(int currency)
    {
        return FormatLargeValues(currency);
    }

    public static string FormatCurrencyShort(int currency)
    {
        // 1,234,567 gives "1.23m" and 12,345 gives "12.3k"; amounts under 1000, negatives
        // included, use the full format.
        if (currency >= 1000000) return Math.Round(currency / 1000000d, 2) + "m";
        else if (currency >= 1000) return Math.Round(currency / 1000d, 1) + "k";
        return FormatCurrency(currency);
    }

    public static long GetUnixTimeMillis()
    {
        DateTime dtEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        // Milliseconds elapsed since the Unix epoch in UTC, with the fraction dropped by the cast.
        return (long)(DateTime.UtcNow - dtEpoch).TotalMilliseconds;
    }

    public static TimeSpan TimeSpanFromMillis(long millis)
    {
        // A TimeSpan counts 10,000 ticks per millisecond.
        return new TimeSpan(millis * TimeSpan.TicksPerMillisecond);
    }

    public static Sprite ItemSpriteFromIconRef(string iconRef)
    {
        // A null or empty reference and a reference with no matching sprite both fall back to the
        // default item icon.
        if (string.IsNullOrEmpty(iconRef)) iconRef = "default";
        var sprite = Resources.Load<Sprite>("Items/" + iconRef);
        if (sprite == null) return Resources.Load<Sprite>("Items/default");
        return sprite;
    }

    public static Sprite GetSoftCurrencyIcon()
    {
        return Resources.Load<Sprite>("Currencies/soft_currency");
    }

    public static Sprite GetHardCurrencyIcon()
    {
        return Resources.Load<Sprite>("Currencies/hard_currency");
    }

    public static Sprite GetCargoIcon()
    {
        return Resources.Load<Sprite>("Currencies/cargo_hold");
    }

    public static void AttachCallbackToEventTrigger(this GameObject objWithTrigger, EventTriggerType triggerType, UnityAction callback)
    {
        // The object needs an EventTrigger; each entry of the given type has its listeners
        // replaced, and without such an entry nothing is attached.
        var trigger = objWithTrigger.GetComponent<EventTrigger>();
        foreach (var entry in trigger.triggers)
        {
            if (entry.eventID == triggerType)
            {
                entry.callback.RemoveAllListeners();
                entry.callback.AddListener((eventData) => callback());
            }
        }
    }

    public static string GetFormattedCelestialBodyDescription(string rawDescription, bool colorQuestionMarks = true)
    {
        var match = BODY_NAME_IN_DESCRIPTION_REGEX.Match(rawDescription);

        Func<string, string> removeBrackets = (s) => s.Replace("[", string.Empty).Replace("]", string.Empty);
        // Matches come from the original text, so the replacements do not shift later matches;
        // Replace swaps every copy of an undiscovered name.
        while (match.Success)
        {
            bool discovered = SaveDataStore.LoadDiscovered(removeBrackets(match.Value));
            if (!discovered)
            {
                if (colorQuestionMarks)
                {
                    rawDescription = rawDescription.Replace(match.Value, Extensions.Color(" ???", UIMessage.ORANGE));
                }
                else
                {
                    rawDescription = rawDescription.Replace(match.Value, " ???");
                }
            }
            match = match.NextMatch();
        }

        // Brackets left around discovered names are stripped, so "Orbits [Kepler]" becomes "Orbits
        // Kepler".
        return removeBrackets(rawDescription);
    }

    static float scaleUnitsM(float dist)
    {
        // Rounds to hundredths before scaling, so 3.14159 becomes 3.14 and is then multiplied by
        // UnitsScale.
        float finalDist = Mathf.Round(dist * 100f) / 100f;
        finalDist *= SettingsDataStore.UnitsScale;

        return finalDist;
    }
}
