/// <summary>
/// Identity provider endpoints that IUriProvider resolves.
/// </summary>
internal enum
    EndpointKind
{
    Token
}
