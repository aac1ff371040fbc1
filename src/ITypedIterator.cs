/// <summary>
/// Iterator that re-declares GetCurrent to return T and is resettable through IResettable.
/// </summary>
internal interface
    ITypedIterator<T>
    : IIterator, IResettable
{
    new T
        GetCurrent();
}
