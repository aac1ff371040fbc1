/*
 * Hands out a bearer token string and fetches a new one through ITokenGetter only when the memory
 * cache has none under its fixed key. Credentials come from CredentialsOptions or, for each field
 * left null, from the user's registry. The fetched JWT's raw text is then cached until its ValidTo
 * time.
 */
using System.IdentityModel.Tokens.Jwt;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace CyneRex.OpenMetrics.Autorization;

/// <summary>
/// Gets the identity provider's token with the configured credentials and keeps it in the memory
/// cache until it expires.
/// </summary>
internal sealed class
    TokenGenerator
    : ITokenGenerator
{
    private const string
        CacheKey = nameof(TokenGenerator);

    private readonly IServiceScopeFactory
        scopeFactory;

    private readonly IMemoryCache
        cache;

    private readonly CredentialsOptions
        credentials;

    public
        TokenGenerator(
            IServiceScopeFactory scopeFactory,
            IMemoryCache cache,
            IOptions<CredentialsOptions> credentials
        )
    {
        this.scopeFactory = scopeFactory;
        this.cache = cache;
        this.credentials = credentials.Value;
    }

    public async Task<string>
        GetToken()
    {
        if (this.cache.TryGetValue(CacheKey, out string token))
        {
            return token;
        }

        // The registry is read only for a null override. With LoginOverride set and
        // PasswordHashOverride null, only OpenMetricsPasswordHash is looked up, and a missing
        // value throws before any request is made.
        TokenRequest
        request = new(
            this.credentials.LoginOverride ?? ReadRegistry("OpenMetricsLogin"),
            this.credentials.PasswordHashOverride ?? ReadRegistry("OpenMetricsPasswordHash")
        );

        // ITokenGetter is scoped, and this generator is a singleton.
        using IServiceScope
        scope = this.scopeFactory.CreateScope();

        JwtSecurityToken
        jwt = await scope.ServiceProvider
            .GetRequiredService<ITokenGetter>()
            .GetTokenAsync(request, CancellationToken.None);

        // ValidTo is a UTC DateTime, so a zero offset makes it the absolute expiry; Set returns
        // the cached string, which becomes the result.
        return this.cache.Set(CacheKey, jwt.RawData, new DateTimeOffset(jwt.ValidTo, TimeSpan.Zero));
    }

    private static string
        ReadRegistry(string name)
    {
        return Global.UserAuthInfo.GetAuthInfoFromRegistry(name, out string value, out string error)
            ? value
            : throw FailureException.Create(error);
    }
}
