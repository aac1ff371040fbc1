/*
 * Names of tracked UI, diagnostic and keep-alive events. Its member order differs from
 * MetricEventOtlp, so convert between the two by name, not by numeric cast.
 */
namespace Diagnostic.DataCollectors;

public enum
    MetricEvent
{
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
    ExecuteAction,
    HardwareInfo,
    DeviceInfo,
    HealthCheck,
    ThreadInfo
}
