/*
 * Registers a named HTTP client aimed at the identity provider and a scoped ITokenGetter built on
 * it. The client's base address comes from options.Uri. The optional callback lets the caller add
 * handlers, and the handler lifetime is then set from options.HandlerLifetime. The factory lambda
 * asks for the client by the same name, so it receives that base address and those handlers.
 */
using Microsoft.Extensions.DependencyInjection;

namespace CyneRex.OpenMetrics.Autorization;

public static class
    IdPTokenGetterExtension
{
    public static IServiceCollection
        AddIdPTokenGetter(
            this IServiceCollection services,
            IdPOptions options,
            Action<IHttpClientBuilder>? httpClientBuilderOptions = null
        )
    {
        IHttpClientBuilder
        builder = services
            .AddHttpClient(
                ResourceStrings.GetString(-1318640728),
                httpClient =>
                {
                    httpClient.BaseAddress = options.Uri;
                }
            );

        if (httpClientBuilderOptions is not null)
        {
            httpClientBuilderOptions(builder);
        }

        builder.SetHandlerLifetime(options.HandlerLifetime);

        _ = services.AddScoped<ITokenGetter>(sp =>
        {
            HttpClient
            httpClient = sp
                .GetRequiredService<IHttpClientFactory>()
                .CreateClient(ResourceStrings.GetString(-1318640728));

            IUriProvider
            uriProvider = sp
                .GetRequiredService<IUriProvider>();

            return new IdPTokenGetter(httpClient, uriProvider);
        });

        return services;
    }
}
