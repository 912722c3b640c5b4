/// <summary>
/// Keeps the last range values in a ring buffer, overwriting the oldest. GetAvg always divides by
/// range, so unfilled slots count as 0: with range 4 and only 8 added, the result is 2.
/// </summary>
public class FloatingAvg {
    float[] window;
    int index;
    int range;

    public FloatingAvg(int range) {
        this.window = new float[range];
        this.index = 0;
        this.range = range;
    }

    public void AddVal(float val) {
        window[index % range] = val;
        index += 1;
    }

    public float GetAvg() {
        var avg = 0f;
        for (int i = 0; i < range; i++) {
            avg += window[i];
        }
        return avg / range;
    }
}
