/// <summary>
/// Supplies an untyped IIterator over some source.
/// </summary>
internal interface
    IIteratorProvider
{
    IIterator
        GetIterator();
}
