namespace CyneRex.OpenMetrics.Autorization;

/// <summary>
/// Relative URIs of the identity provider's endpoints, resolved against the client's base address.
/// </summary>
internal sealed class
    UriProvider
    : IUriProvider
{
    public Uri
        GetUri(EndpointKind kind)
    {
        return kind switch
        {
            EndpointKind.Token => new("connect/token", UriKind.Relative),
            _ => throw new ArgumentOutOfRangeException(nameof(kind)),
        };
    }
}
