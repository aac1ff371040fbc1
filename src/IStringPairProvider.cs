/// <summary>
/// Supplies a single pair of strings as a tuple.
/// </summary>
internal interface
    IStringPairProvider
{
    (string, string)
        GetPair();
}
