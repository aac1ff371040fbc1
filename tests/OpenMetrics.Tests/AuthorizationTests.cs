/*
 * Checks the authorization pieces using in-memory HTTP handlers and fakes instead of a network:
 * the password-grant request the IdP token getter sends, how the token generator picks credentials
 * and caches the token, the bearer header the registry handler adds, and how the status-checking
 * handler treats client and server errors. RecordingHandler answers every request and keeps it
 * with its body, so the tests can inspect what was sent. The generator test first points the
 * process-wide registry folder at a fresh location through TestRegistry.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using CyneRex.OpenMetrics.Autorization;
using Microsoft.Extensions.DependencyInjection;

namespace OpenMetrics.Tests;

public class
    AuthorizationTests
{
    /// <summary>
    /// Built once per class load, with only an issuer and an expiry an hour ahead. The IdP response
    /// and the fake getter both return this same string, so the tests compare results against it.
    /// </summary>
    private static readonly string
        Jwt = new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(issuer: "idp.test", expires: DateTime.UtcNow.AddHours(1)));

    [Fact]
    public async Task
        IdPTokenGetterPostsThePasswordGrant()
    {
        // The lambda ignores the request count and always answers 200 with a JSON body whose
        // access_token is the shared Jwt.
        RecordingHandler
        handler = new(_ => RecordingHandler.Status(HttpStatusCode.OK, $"{{\"access_token\":\"{Jwt}\",\"token_type\":\"Bearer\"}}"));

        // The request URI asserted below is this base address plus connect/token.
        IdPTokenGetter
        getter = new(new HttpClient(handler) { BaseAddress = new("http://idp.test/") }, new UriProvider());

        JwtSecurityToken
        token = await getter.GetTokenAsync(new TokenRequest("alice", "hash"), CancellationToken.None);

        Assert.Equal(Jwt, token.RawData);
        Assert.Equal("idp.test", token.Issuer);
        Assert.Equal(HttpMethod.Post, handler.Requests[0].Request.Method);
        Assert.Equal("http://idp.test/connect/token", handler.Requests[0].Request.RequestUri.ToString());
        // The body is form-encoded in this order: grant type, then the login as username and the
        // hash, unchanged, as password.
        Assert.Equal("grant_type=password&username=alice&password=hash", handler.Requests[0].Body);
    }

    [Fact]
    public async Task
        TokenGeneratorAsksOnceWithOverridesBeforeRegistry()
    {
        // Reset returns the new folder path, which is not needed here; each call uses a new GUID
        // folder, so values written by other tests are not seen.
        _ = TestRegistry.Reset();
        TestRegistry.Set("OpenMetricsLogin", "registry-login");
        TestRegistry.Set("OpenMetricsPasswordHash", "registry-hash");

        FakeTokenGetter
        getter = new();

        ServiceCollection
        services = new();
        // Only the login is overridden, so the expected request pairs the override login with the
        // registry hash. The scoped registration returns the same fake instance every time, so its
        // Requests list sees every call.
        _ = services
            .AddMemoryCache()
            .Configure<CredentialsOptions>(o => o.LoginOverride = "override-login")
            .AddScoped<ITokenGetter>(_ => getter)
            .AddSingleton<ITokenGenerator, TokenGenerator>();

        ITokenGenerator
        generator = services.BuildServiceProvider().GetRequiredService<ITokenGenerator>();

        // Two GetToken calls but only one recorded request, so the second token must come from the
        // memory cache.
        Assert.Equal(Jwt, await generator.GetToken());
        Assert.Equal(Jwt, await generator.GetToken());
        Assert.Equal(new[] { "override-login registry-hash" }, getter.Requests);
    }

    [Fact]
    public async Task
        RegistryStoreProviderSetsTheBearerToken()
    {
        // Always answers 200 with an empty body; only the outgoing request is checked.
        RecordingHandler
        handler = new(_ => RecordingHandler.Status(HttpStatusCode.OK));

        using HttpClient
        client = new(new RegistryStoreProvider(new FixedTokenGenerator()) { InnerHandler = handler });

        // RegistryStoreProvider runs before the inner handler, so the Authorization header is
        // already set when the request is recorded.
        _ = await client.GetAsync("http://collector.test/v1/metrics");

        // FixedTokenGenerator returns "token-1", so the header is "Bearer" followed by that value.
        Assert.Equal("Bearer token-1", handler.Requests[0].Request.Headers.Authorization.ToString());
    }

    [Fact]
    public async Task
        StatusCheckingHandlerPassesClientErrorsThroughAndReleasesServerErrors()
    {
        using HttpClient
        client = new(new StatusCheckingHandler { InnerHandler = new RecordingHandler(_ => RecordingHandler.Status(HttpStatusCode.BadRequest)) });

        HttpResponseMessage
        response = await client.GetAsync("http://idp.test/connect/token");

        // A 400 comes back to the caller as an ordinary response, not as an exception.
        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);

        // Kept in a variable so the test can check afterwards that the handler disposed it.
        HttpResponseMessage
        serverError = RecordingHandler.Status(HttpStatusCode.InternalServerError, "down");

        using HttpClient
        failing = new(new StatusCheckingHandler { InnerHandler = new RecordingHandler(_ => serverError) });

        // Any exception type is accepted for a 500; the next assert checks that the failed
        // response's content was disposed.
        _ = await Assert.ThrowsAnyAsync<Exception>(() => failing.GetAsync("http://idp.test/connect/token"));
        _ = await Assert.ThrowsAsync<ObjectDisposedException>(() => serverError.Content.ReadAsStringAsync());
    }

    private sealed class
        FakeTokenGetter
        : ITokenGetter
    {
        /// <summary>
        /// Records each password-grant call as "login hash", which shows both which credentials
        /// were used and how many calls were made.
        /// </summary>
        public readonly List<string>
            Requests = new();

        public Task<JwtSecurityToken>
            GetTokenAsync(RefreshTokenRequest request, CancellationToken cancellationToken)
        {
            // Throws, so any call through this overload fails the test.
            throw new NotSupportedException();
        }

        public Task<JwtSecurityToken>
            GetTokenAsync(TokenRequest request, CancellationToken cancellationToken)
        {
            this.Requests.Add($"{request.GetLogin()} {request.GetPasswordHash()}");
            // Returns a token parsed from the shared Jwt string, which the generator test expects
            // back.
            return Task.FromResult(new JwtSecurityToken(Jwt));
        }

        public Task<JwtSecurityToken>
            GetTokenAsync(TokenRequest request, string clientId, string clientSecret, string scope, CancellationToken cancellationToken)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Hands out the constant "token-1", so the bearer-header test needs no cache, registry or
    /// getter.
    /// </summary>
    private sealed class
        FixedTokenGenerator
        : ITokenGenerator
    {
        public Task<string>
            GetToken()
        {
            return Task.FromResult("token-1");
        }
    }
}
