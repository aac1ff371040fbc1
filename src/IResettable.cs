/// <summary>
/// Single-method contract for returning an object to its initial state.
/// </summary>
internal interface
    IResettable
{
    void
        ResetState();
}
