/*
 * Sets up OpenTelemetry metrics exported over OTLP with HTTP/protobuf to the endpoint returned by
 * url. It subscribes the hardware and software diagnostics meters, then passes the builder to
 * configure so the caller can add more meters or views.
 */
using Microsoft.Extensions.DependencyInjection;
using OpenMetrics.Meters;
using OpenTelemetry.Metrics;

namespace CyneRex.OpenMetrics.Otlp;

public static class
    ServiceCollectionOtlpExtension
{
    public static IServiceCollection
        AddOtlpMetrics(
            this IServiceCollection services,
            Func<string?> url,
            Action<MeterProviderBuilder> configure
        )
    {
        _ = services
            .AddOpenTelemetry()
            .WithMetrics(configure: builder =>
            {
                _ = builder.AddOtlpExporter(configureExporterAndMetricReader: (exporter, _) =>
                {
                    exporter.Protocol = OpenTelemetry.Exporter.OtlpExportProtocol.HttpProtobuf;
                    // A null url delegate or a null result makes the Uri constructor throw
                    // ArgumentNullException.
                    exporter.Endpoint = new(url?.Invoke());
                })
                .AddDiagnosticsHardwareInfoMetrics()
                .AddDiagnosticsSoftwareMetrics();

                configure(builder);
            });

        return services;
    }
}
