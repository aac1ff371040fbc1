/// <summary>
/// Maps one string value to another string.
/// </summary>
internal interface
    IStringTransformer
{
    string
        Transform(string value);
}
