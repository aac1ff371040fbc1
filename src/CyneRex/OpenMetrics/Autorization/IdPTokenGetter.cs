/*
 * Sends one of three OAuth 2 token requests as a form post to the token URI from IUriProvider,
 * relative to the HttpClient's base address. The three are a refresh grant, a password grant, and
 * a password grant with client credentials. Every overload ends in PostAsync, which checks the
 * status, reads access_token from the JSON answer and parses it as a JWT. Nothing is cached here;
 * TokenGenerator does that.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Net.Http.Json;
using System.Text.Json;

namespace CyneRex.OpenMetrics.Autorization;

/// <summary>
/// Gets a JWT from the identity provider's token endpoint with an OAuth 2 form post.
/// </summary>
internal sealed class
    IdPTokenGetter
    : ITokenGetter
{
    private readonly HttpClient
        httpClient;

    private readonly IUriProvider
        uriProvider;

    public
        IdPTokenGetter(
            HttpClient httpClient,
            IUriProvider uriProvider
        )
    {
        this.httpClient = httpClient;
        this.uriProvider = uriProvider;
    }

    public Task<JwtSecurityToken>
        GetTokenAsync(RefreshTokenRequest request, CancellationToken cancellationToken)
    {
        return this.PostAsync(
            new()
            {
                ["grant_type"] = "refresh_token",
                ["refresh_token"] = request.GetRefreshToken(),
            },
            cancellationToken
        );
    }

    public Task<JwtSecurityToken>
        GetTokenAsync(TokenRequest request, CancellationToken cancellationToken)
    {
        return this.PostAsync(PasswordGrant(request), cancellationToken);
    }

    /// <summary>
    /// Starts from the password-grant form and adds the client fields, so the post carries
    /// grant_type, username, password, client_id, client_secret and scope.
    /// </summary>
    public Task<JwtSecurityToken>
        GetTokenAsync(TokenRequest request, string clientId, string clientSecret, string scope, CancellationToken cancellationToken)
    {
        Dictionary<string, string>
        form = PasswordGrant(request);
        form["client_id"] = clientId;
        form["client_secret"] = clientSecret;
        form["scope"] = scope;

        return this.PostAsync(form, cancellationToken);
    }

    private static Dictionary<string, string>
        PasswordGrant(TokenRequest request)
    {
        return new()
        {
            ["grant_type"] = "password",
            ["username"] = request.GetLogin(),
            ["password"] = request.GetPasswordHash(),
        };
    }

    /// <summary>
    /// Posts the form to the token endpoint; an answer outside 2xx throws HttpRequestException.
    /// </summary>
    private async Task<JwtSecurityToken>
        PostAsync(Dictionary<string, string> form, CancellationToken cancellationToken)
    {
        using FormUrlEncodedContent
        content = new(form);

        using HttpResponseMessage
        response = await this.httpClient.PostAsync(this.uriProvider.GetUri(EndpointKind.Token), content, cancellationToken);

        _ = response.EnsureSuccessStatusCode();

        JsonElement
        answer = await response.Content.ReadFromJsonAsync<JsonElement>(cancellationToken);

        // GetProperty throws KeyNotFoundException when the answer has no access_token, and the
        // JwtSecurityToken constructor throws when the string is not a well-formed JWT. Only the
        // access token is returned; any other field of the answer is dropped.
        return new(answer.GetProperty("access_token").GetString());
    }
}
