/// <summary>
/// Maps an EndpointKind to the Uri used for that endpoint.
/// </summary>
internal interface
    IUriProvider
{
    System.Uri
        GetUri(EndpointKind kind);
}
