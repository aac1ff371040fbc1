/// <summary>
/// Untyped cursor: advance with MoveNext, read with GetCurrent, restart with Reset.
/// </summary>
internal interface
    IIterator
{
    bool
        MoveNext();

    object
        GetCurrent();

    void
        Reset();
}
