/// <summary>
/// Iterator provider whose GetEnumerator also returns a typed iterator over T.
/// </summary>
internal interface
    ISequence<T>
    : IIteratorProvider
{
    ITypedIterator<T>
        GetEnumerator();
}
