/// <summary>
/// Session data shared by telemetry: session id, timestamp ticks and properties.
/// </summary>
internal interface
    ITelemetryContext
{
    string
        GetSessionId();

    long
        GetTimestampTicks();

    System.Collections.Generic.IReadOnlyDictionary<string, object>
        GetProperties();

    void
        SetProperties(System.Collections.Generic.IReadOnlyDictionary<string, object> properties);
}
