/*
 * Events reported over OTLP. HardwareInfo has value zero here, unlike in MetricEvent, so numeric
 * casts between the two enums mismatch.
 */
namespace OpenMetrics.Metrics;

public enum
    MetricEventOtlp
{
    HardwareInfo,
    CreateComponent,
    AddActionFromMenu,
    RecordAction,
    OpenTool,
    BrowserToolClick,
    OpenBlock,
    OpenProject,
    DebugProject,
    SelectActionOption,
    OpenSettingsPage,
    KeepAlive,
    OpenTaskSettings,
    StartDebugProject,
    ExecuteAction
}
