/*
 * Wires authentication services. AddOAuth registers a URI provider, a status-checking handler, the
 * identity-provider token getter with that handler attached, a memory cache and a singleton token
 * generator. AddOtlpAuth attaches RegistryStoreProvider as a message handler on a named HTTP
 * client.
 */
using Microsoft.Extensions.DependencyInjection;

namespace CyneRex.OpenMetrics.Autorization;

public static class
    ServiceCollectionAuthExtension
{
    public static IServiceCollection
        AddOAuth(
            this IServiceCollection services,
            Func<string?> url
        )
    {
        _ = services.AddSingleton<IUriProvider, UriProvider>();
        _ = services.AddTransient<StatusCheckingHandler>();

        IdPOptions
        options = new();
        // url is invoked once, at registration, so later changes to its result are not seen. A
        // null delegate or a null result makes the Uri constructor throw ArgumentNullException.
        options.SetUri(
            new(url?.Invoke())
        );

        _ = services.AddIdPTokenGetter(
            options,
            builder => builder.AddHttpMessageHandler<StatusCheckingHandler>()
        );

        _ = services.AddMemoryCache();
        _ = services.AddSingleton<ITokenGenerator, TokenGenerator>();

        return services;
    }

    public static IServiceCollection
        AddOtlpAuth(
            this IServiceCollection services
        )
    {
        _ = services
            .AddTransient<RegistryStoreProvider>()
            .AddHttpClient(
                ResourceStrings.GetString(-1318640675)
            )
            .AddHttpMessageHandler<RegistryStoreProvider>();

        return services;
    }
}
