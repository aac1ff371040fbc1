/// <summary>
/// Supplies a timestamp as a DateTimeOffset to its callers.
/// </summary>
internal interface
    ITimeProvider
{
    System.DateTimeOffset
        GetTimestamp();
}
