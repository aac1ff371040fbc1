/*
 * Holds a meter named after the class and seven long counters for user actions, each counter named
 * after its field. The static readonly fields are created once, when the class is first used.
 * Measurements are exported only where a MeterProvider has added this meter's name, as
 * AddDiagnosticsSoftwareMetrics does.
 */
namespace OpenMetrics.Meters;

public static class DiagnosticsSoftwareMetrics
{
    public const string
        ServiceName = "Software";

    public static readonly System.Diagnostics.Metrics.Meter
        Meter = new(nameof(DiagnosticsSoftwareMetrics));

    public static readonly System.Diagnostics.Metrics.Counter<long>
        SelectAction = Meter.CreateCounter<long>(
            nameof(SelectAction)
        ),
        RecordAction = Meter.CreateCounter<long>(
            nameof(RecordAction)
        ),
        AddAction = Meter.CreateCounter<long>(
            nameof(AddAction)
        ),
        Tool = Meter.CreateCounter<long>(
            nameof(Tool)
        ),
        BrowserTool = Meter.CreateCounter<long>(
            nameof(BrowserTool)
        ),
        SettingsPage = Meter.CreateCounter<long>(
            nameof(SettingsPage)
        ),
        ExecuteAction = Meter.CreateCounter<long>(
            nameof(ExecuteAction)
        );
}
