/*
 * Collects the user, product, runtime and culture values that AmplitudeProducer copies into every
 * event. All of them are read in the constructor and never again, so a later culture change in the
 * process does not reach the events. The getters only return the stored fields.
 */
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using OpenMetrics.Metrics;

namespace CyneRex.OpenMetrics.Amplitude;

/// <summary>
/// Product, platform and user data, read once when the singleton is built.
/// </summary>
public class
    AmplitudeStaticInfo
    : IAmplitudeStaticInfo
{
    private readonly string
        userId,
        productId,
        productName,
        productLocale,
        appVersion,
        platform,
        osName,
        osVersion,
        language;

    public
        AmplitudeStaticInfo()
    {
        // The same registry value as IMetricsStaticInfo.UserId; null when the lookup fails.
        this.userId = new MetricsStaticInfo().UserId;

        // GetEntryAssembly can return null, as when managed code is entered from unmanaged code;
        // the assembly holding this class is then used instead.
        Assembly
        product = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
        AssemblyName
        productAssemblyName = product.GetName();

        this.productId = productAssemblyName.Name;
        // Falls back to the assembly name when no AssemblyProductAttribute is present; appVersion
        // stays null when the name carries no version.
        this.productName = product.GetCustomAttribute<AssemblyProductAttribute>()?.Product ?? productAssemblyName.Name;
        this.appVersion = productAssemblyName.Version?.ToString();
        this.platform = RuntimeInformation.RuntimeIdentifier;
        this.osName = Environment.OSVersion.Platform.ToString();
        this.osVersion = Environment.OSVersion.Version.ToString();
        // Language is two letters and locale the full name: en-US gives en and en-US, while the
        // invariant culture gives iv and an empty string.
        this.language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        this.productLocale = CultureInfo.CurrentUICulture.Name;
    }

    public string
        UserId
    {
        get
        {
            return this.userId;
        }
    }

    public string
        ProductId
    {
        get
        {
            return this.productId;
        }
    }

    public string
        ProductName
    {
        get
        {
            return this.productName;
        }
    }

    public string
        ProductLocale
    {
        get
        {
            return this.productLocale;
        }
    }

    public string
        AppVersion
    {
        get
        {
            return this.appVersion;
        }
    }

    public string
        Platform
    {
        get
        {
            return this.platform;
        }
    }

    public string
        OsName
    {
        get
        {
            return this.osName;
        }
    }

    public string
        OsVersion
    {
        get
        {
            return this.osVersion;
        }
    }

    public string
        Language
    {
        get
        {
            return this.language;
        }
    }
}
