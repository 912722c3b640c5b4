/// <summary>
/// Immutable two-value holder; PairFactory.Make lets the type arguments be inferred.
/// </summary>
public class Pair<T, T2> {
    public readonly T First;
    public readonly T2 Second;

    public Pair(T first, T2 second) {
        First = first;
        Second = second;
    }
}

public static class PairFactory {
    public static Pair<T, T2> Make<T, T2>(T first, T2 second) {
        return new Pair<T, T2>(first, second);
    }
}
