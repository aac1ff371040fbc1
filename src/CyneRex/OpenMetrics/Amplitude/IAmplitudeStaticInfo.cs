/*
 * Read-only identity and environment values (user, product, locale, app version, platform, OS and
 * language), each exposed as a string getter for attaching to analytics events.
 */
namespace CyneRex.OpenMetrics.Amplitude;

public interface
    IAmplitudeStaticInfo
{
    string
        UserId
    {
        get;
    }

    string
        ProductId
    {
        get;
    }

    string
        ProductName
    {
        get;
    }

    string
        ProductLocale
    {
        get;
    }

    string
        AppVersion
    {
        get;
    }

    string
        Platform
    {
        get;
    }

    string
        OsName
    {
        get;
    }

    string
        OsVersion
    {
        get;
    }

    string
        Language
    {
        get;
    }
}
