/*
 * Reads the user id once, in the constructor, from the registry entry "OpenMetricsUserId" through
 * Global.UserAuthInfo. If that lookup returns false, UserId stays null.
 */
namespace OpenMetrics.Metrics;

public class
    MetricsStaticInfo
    : IMetricsStaticInfo
{
    private readonly string
        userId;

    public
        MetricsStaticInfo()
    {
        if (
            Global.UserAuthInfo.GetAuthInfoFromRegistry(
                "OpenMetricsUserId",
                out string userId,
                out _
            )
        )
        {
            this.userId = userId;
        }
    }

    public string
        UserId
    {
        get
        {
            return this.userId;
        }
    }
}
