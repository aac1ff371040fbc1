/// <summary>
/// Session data shared by telemetry: session id, timestamp in Unix milliseconds and properties.
/// </summary>
internal interface
    ITelemetryContext
{
    string
        GetSessionId();

    long
        GetTimestampMilliseconds();

    System.Collections.Generic.IReadOnlyDictionary<string, object>
        GetProperties();

    void
        SetProperties(System.Collections.Generic.IReadOnlyDictionary<string, object> properties);
}
