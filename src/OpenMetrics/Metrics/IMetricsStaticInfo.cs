/*
 * Exposes the user id attached to metrics.
 */
namespace OpenMetrics.Metrics;

public interface
    IMetricsStaticInfo
{
    string
        UserId
    {
        get;
    }
}
