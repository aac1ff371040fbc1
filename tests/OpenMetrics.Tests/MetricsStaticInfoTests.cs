/*
 * Checks that the static metrics info takes UserId only from the OpenMetricsUserId registry value.
 * UserId stays null when the registry is empty or holds only a login.
 */
using CyneRex.OpenMetrics.Metrics;
using Microsoft.Extensions.DependencyInjection;
using OpenMetrics.Metrics;

namespace OpenMetrics.Tests;

public class
    MetricsStaticInfoTests
{
    [Fact]
    public void
        UserIdIsTheRegistryValueOrNull()
    {
        _ = TestRegistry.Reset();
        Assert.Null(Resolve().UserId);

        TestRegistry.Set("OpenMetricsLogin", "alice");
        Assert.Null(Resolve().UserId);

        TestRegistry.Set("OpenMetricsUserId", "user-42");
        Assert.Equal("user-42", Resolve().UserId);
    }

    private static IMetricsStaticInfo
        Resolve()
    {
        // Builds a new provider for each check, so every case reads the registry as it is at that
        // moment.
        return new ServiceCollection()
            .AddMetricsStaticInfo()
            .BuildServiceProvider()
            .GetRequiredService<IMetricsStaticInfo>();
    }
}
