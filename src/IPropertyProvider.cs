/// <summary>
/// Exposes a read-only map of string properties keyed by name.
/// </summary>
internal interface
    IPropertyProvider
{
    System.Collections.Generic.IReadOnlyDictionary<string, string>
        GetStringProperties();
}
