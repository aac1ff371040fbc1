/*
 * Sets a bearer token on each outgoing HTTP request, asking ITokenGenerator before every send and
 * then handing the request to the inner handler.
 */
using System.Net.Http.Headers;

namespace CyneRex.OpenMetrics.Autorization;

/// <summary>
/// Message handler that sets the bearer token from ITokenGenerator on each request.
/// </summary>
internal sealed class
    RegistryStoreProvider
    : DelegatingHandler
{
    private readonly ITokenGenerator
        tokenGenerator;

    public
        RegistryStoreProvider(ITokenGenerator tokenGenerator)
    {
        this.tokenGenerator = tokenGenerator;
    }

    protected override async Task<HttpResponseMessage>
        SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        // This handler keeps no token between requests, and it replaces any Authorization header
        // the request already has.
        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", await this.tokenGenerator.GetToken());

        return await base.SendAsync(request, cancellationToken);
    }
}
