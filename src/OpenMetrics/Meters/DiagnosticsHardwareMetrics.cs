/*
 * Holds a meter named after the class and its single long counter, HardwareInfo. Measurements are
 * exported only once AddDiagnosticsHardwareInfoMetrics subscribes that meter name.
 */
namespace OpenMetrics.Meters;

public static class DiagnosticsHardwareMetrics
{
    public const string
        ServiceName = "Hardware";

    public static readonly System.Diagnostics.Metrics.Meter
        Meter = new(nameof(DiagnosticsHardwareMetrics));

    public static readonly System.Diagnostics.Metrics.Counter<long>
        HardwareInfo = Meter.CreateCounter<long>(
            nameof(HardwareInfo)
        );
}
