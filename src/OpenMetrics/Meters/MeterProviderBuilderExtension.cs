/*
 * Subscribes a MeterProviderBuilder to the hardware or the software diagnostics meter by its name
 * and returns the builder for chaining. Instruments on meters that are not added are not
 * collected.
 */
using OpenTelemetry.Metrics;

namespace OpenMetrics.Meters;

public static class
    MeterProviderBuilderExtension
{
    public static MeterProviderBuilder
        AddDiagnosticsHardwareInfoMetrics(
            this MeterProviderBuilder @this
        )
    {
        return @this.AddMeter(
            DiagnosticsHardwareMetrics.Meter.Name
        );
    }

    public static MeterProviderBuilder
        AddDiagnosticsSoftwareMetrics(
            this MeterProviderBuilder @this
        )
    {
        return @this.AddMeter(
            DiagnosticsSoftwareMetrics.Meter.Name
        );
    }
}
