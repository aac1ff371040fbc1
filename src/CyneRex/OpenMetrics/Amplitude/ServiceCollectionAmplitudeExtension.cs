/*
 * Registers the Amplitude pipeline in dependency injection. The static info and the producer are
 * singletons, and a typed HTTP client has a fixed base address. An event store gets its API token,
 * and a hosted background service gets its execution, collection and write periods.
 */
using Microsoft.Extensions.DependencyInjection;

namespace CyneRex.OpenMetrics.Amplitude;

public static class
    ServiceCollectionAmplitudeExtension
{
    public static IServiceCollection
        UseAmplitudeMetricsServices(
            this IServiceCollection services
        )
    {
        _ = services.AddSingleton<AmplitudeStaticInfo>();
        _ = services.AddSingleton<IAmplitudeProducer, AmplitudeProducer>();

        _ = services
            .AddHttpClient<AmplitudeClient>(httpClient =>
            {
                httpClient.BaseAddress = new("https://api2.amplitude.com");
            });

        // Configure is chained on the same collection that AddSingleton returns, so the chaining
        // only groups each service with its options.
        _ = services
            .AddSingleton<AmplitudeEventStore>()
            .Configure<AmplitudeConfiguration>(opts =>
            {
                opts.SetApiToken("<AMPLITUDE_API_KEY>");
            });

        _ = services
            .AddHostedService<AmplitudeBackgroundService>()
            .Configure<AmplitudeScheduleOptions>(o =>
            {
                o.SetExecutionInterval(30);
                o.SetCollectionPeriod(120);
                o.SetWritePeriod(30);
            });

        return services;
    }
}
