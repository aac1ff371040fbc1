/// <summary>
/// Folds an array of values into one int hash in FNV style. It starts at OffsetBasis, and for each
/// value it XORs in that value's hash and multiplies by FnvPrime.
/// </summary>
internal static class FnvHashing
{
    public static readonly int
        OffsetBasis = -2128831035,
        FnvPrime = 16777619;

    public static int
        ComputeHash(object[] values)
    {
        // Nulls only multiply. Strings hash as a whole because their case comes before
        // IEnumerable, and other sequences go through ComputeSequenceHash. An empty array returns
        // OffsetBasis. In .NET, string hashes vary between processes, so results are not stable
        // across runs.
        return values.Aggregate(
            OffsetBasis,
            (hash, item) => item switch
            {
                null => hash * FnvPrime,
                string text => (hash ^ text.GetHashCode()) * FnvPrime,
                System.Collections.IEnumerable sequence => (hash ^ ComputeSequenceHash(sequence)) * FnvPrime,
                _ => (hash ^ item.GetHashCode()) * FnvPrime,
            }
        );
    }

    private static int
        ComputeSequenceHash(System.Collections.IEnumerable values)
    {
        // OfType skips null elements, and each item uses its own GetHashCode, so nested sequences
        // are not folded recursively.
        return values
            .OfType<object>()
            .Aggregate(
                OffsetBasis,
                (hash, item) => (hash ^ GetItemHash(item)) * FnvPrime
            );
    }

    private static int
        GetItemHash(object value)
    {
        return value.GetHashCode();
    }
}
