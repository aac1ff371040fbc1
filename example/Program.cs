// Example host: sends the event types given on its command line as analytics events and adds to
// the diagnostic counters. Settings (command line --Key=value, or environment): AmplitudeUrl,
// OtlpUrl, and optionally IdPUrl.
using CyneRex.OpenMetrics.Amplitude;
using CyneRex.OpenMetrics.Autorization;
using CyneRex.OpenMetrics.Metrics;
using CyneRex.OpenMetrics.Otlp;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using OpenMetrics.Meters;
using OpenMetrics.Metrics;

HostApplicationBuilder
builder = Host.CreateApplicationBuilder(args);

string
idpUrl = builder.Configuration["IdPUrl"];

_ = builder.Services
    .AddMetricsStaticInfo()
    .UseAmplitudeMetricsServices()
    .AddOtlpMetrics(() => builder.Configuration["OtlpUrl"], _ => { });
_ = builder.Services.AddHttpClient<AmplitudeClient>(c => c.BaseAddress = new(builder.Configuration["AmplitudeUrl"]));
_ = builder.Services.Configure<AmplitudeScheduleOptions>(o =>
{
    o.SetExecutionInterval(1);
    o.SetWritePeriod(1);
});

if (idpUrl is not null)
{
    try
    {
        _ = builder.Services.AddOAuth(() => idpUrl).AddOtlpAuth();
    }
    catch (Exception exception)
    {
        Console.WriteLine($"AddOAuth stopped in {exception.TargetSite?.DeclaringType}: {exception.GetType().Name}");
    }
}

using IHost
host = builder.Build();
await host.StartAsync();

Console.WriteLine($"user id: {host.Services.GetRequiredService<IMetricsStaticInfo>().UserId}");

IAmplitudeProducer
producer = host.Services.GetRequiredService<IAmplitudeProducer>();
foreach (string eventType in args.Where(arg => !arg.StartsWith("--")))
{
    producer.SendMessage(eventType, new Dictionary<string, object> { ["source"] = "example" });
}

DiagnosticsSoftwareMetrics.ExecuteAction.Add(2);
DiagnosticsSoftwareMetrics.Tool.Add(1);
DiagnosticsHardwareMetrics.HardwareInfo.Add(1);

// The background service writes once a second: three seconds let one write pass. Stopping and
// disposing the host flushes the metrics export.
await Task.Delay(TimeSpan.FromSeconds(3));
await host.StopAsync();
