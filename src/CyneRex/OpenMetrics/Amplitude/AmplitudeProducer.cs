/*
 * Turns each SendMessage call into one stored event and returns without any network work.
 * AmplitudeBackgroundService later reads the shared AmplitudeEventStore and posts its contents.
 * Every event carries the same product, platform and user values from the static info.
 */
namespace CyneRex.OpenMetrics.Amplitude;

/// <summary>
/// Builds one analytics event per message and keeps it in the store; AmplitudeBackgroundService
/// sends it.
/// </summary>
internal sealed class
    AmplitudeProducer
    : IAmplitudeProducer
{
    private readonly IAmplitudeStaticInfo
        staticInfo;

    private readonly AmplitudeEventStore
        store;

    /// <summary>
    /// Made once per producer instance, so all events from one instance share this session id.
    /// </summary>
    private readonly string
        sessionId = Guid.NewGuid().ToString();

    public
        AmplitudeProducer(
            AmplitudeStaticInfo staticInfo,
            AmplitudeEventStore store
        )
    {
        this.staticInfo = staticInfo;
        this.store = store;
    }

    public void
        SendMessage(
            string eventType,
            IReadOnlyDictionary<string, object> eventProperties
        )
    {
        CacheEntry
        entry = new(this.sessionId);

        // The time property takes the entry's own timestamp, the one RemoveOlderThan compares. The
        // eventProperties dictionary goes in by reference, so changes the caller makes before the
        // post reach the batch.
        entry.SetProperties(new Dictionary<string, object>
        {
            ["user_id"] = this.staticInfo.UserId,
            ["event_type"] = eventType,
            ["time"] = entry.GetTimestampMilliseconds(),
            ["event_properties"] = eventProperties,
            ["app_version"] = this.staticInfo.AppVersion,
            ["platform"] = this.staticInfo.Platform,
            ["os_name"] = this.staticInfo.OsName,
            ["os_version"] = this.staticInfo.OsVersion,
            ["language"] = this.staticInfo.Language,
            ["user_properties"] = new Dictionary<string, object>
            {
                ["product_id"] = this.staticInfo.ProductId,
                ["product_name"] = this.staticInfo.ProductName,
                ["product_locale"] = this.staticInfo.ProductLocale,
            },
        });
        this.store.Add(entry);
    }
}
