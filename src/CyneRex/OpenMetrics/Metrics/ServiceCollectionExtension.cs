/*
 * Registers MetricsStaticInfo as the singleton IMetricsStaticInfo, so its registry lookup of the
 * user id runs once, when the service is first resolved.
 */
using Microsoft.Extensions.DependencyInjection;
using OpenMetrics.Metrics;

namespace CyneRex.OpenMetrics.Metrics;

public static class
    ServiceCollectionExtension
{
    public static IServiceCollection
        AddMetricsStaticInfo(
            this IServiceCollection services
        )
    {
        _ = services.AddSingleton<IMetricsStaticInfo, MetricsStaticInfo>();

        return services;
    }
}
