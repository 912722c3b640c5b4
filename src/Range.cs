/// <summary>
/// Integer bounds that can be widened by AddValue and rendered as short currency text, optionally
/// coloured against a comparison value.
/// </summary>
public class Range {
    int low;
    int high;

    public Range(int low, int high) {
        this.low = low;
        this.high = high;
    }

    public Range(int onlyVal) {
        low = onlyVal;
        high = onlyVal;
    }

    public Range() {
        low = 0;
        high = 0;
    }

    public int High {
        get { return high; }
    }

    public int Low {
        get { return low; }
    }

    public int Avg {
        // Truncates the true midpoint: low 3 and high 6 give 4.5, which becomes 4.
        get { return (int)((low + high) / 2f); }
    }

    public void AddValue(int val) {
        // A value outside the bounds widens only the side it passes; values in between change
        // nothing.
        if (val > high) {
            high = val;
        } else if (val < low) {
            low = val;
        }
    }

    public string ToString(int comparisonValue = 0) {
        // Colours compare each bound against the given value: green when the value is above the
        // bound, red when it is below, orange when they are equal. With 0 or less, every bound is
        // orange.
        if (comparisonValue > 0) {
            var lowColor = comparisonValue > low ? UIMessage.GREEN : (comparisonValue < low ? UIMessage.RED : UIMessage.ORANGE);
            // An equal low and high is shown as one number instead of a "low - high" span.
            if (low == high) {
                return string.Empty + Utilities.FormatCurrencyShort(low).Color(lowColor);
            } else {
                var highColor = comparisonValue > high ? UIMessage.GREEN : (comparisonValue < high ? UIMessage.RED : UIMessage.ORANGE);
                return string.Empty + Utilities.FormatCurrencyShort(low).Color(lowColor) + " - " + Utilities.FormatCurrencyShort(high).Color(highColor);
            }
        }
        if (low == high) {
            return string.Empty + Utilities.FormatCurrencyShort(low).Color(UIMessage.ORANGE);
        }
        return string.Empty + Utilities.FormatCurrencyShort(low).Color(UIMessage.ORANGE) + " - " + Utilities.FormatCurrencyShort(high).Color(UIMessage.ORANGE);
    }
}
