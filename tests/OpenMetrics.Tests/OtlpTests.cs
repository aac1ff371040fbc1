/*
 * Checks that AddOtlpMetrics posts counter data to the URL its callback returns. The test reserves
 * a free loopback port, points the exporter there and listens on it with HttpListener. It then
 * records two counters, forces a flush on another thread, and reads the one request to confirm the
 * path, the protobuf content type and both instrument names.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using CyneRex.OpenMetrics.Otlp;
using Microsoft.Extensions.DependencyInjection;
using OpenMetrics.Meters;
using OpenTelemetry.Metrics;

namespace OpenMetrics.Tests;

public class
    OtlpTests
{
    [Fact]
    public async Task
        CountersAreExportedToTheGivenUrl()
    {
        // Port 0 lets the OS pick a free port; the probe stops at once so the HttpListener can
        // bind to it.
        TcpListener
        probe = new(IPAddress.Loopback, 0);
        probe.Start();
        int
        port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        await using ServiceProvider
        provider = new ServiceCollection()
            .AddOtlpMetrics(() => $"http://127.0.0.1:{port}/v1/metrics", _ => { })
            .BuildServiceProvider();

        // Stopped before the provider's final export, so that export fails at once.
        using HttpListener
        listener = new();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();

        MeterProvider
        meterProvider = provider.GetRequiredService<MeterProvider>();
        DiagnosticsSoftwareMetrics.ExecuteAction.Add(3);
        DiagnosticsHardwareMetrics.HardwareInfo.Add(1);

        // ForceFlush blocks until the export finishes, so it runs on a worker thread while the
        // test serves the request.
        Task<bool>
        flush = Task.Run(() => meterProvider.ForceFlush());

        HttpListenerContext
        context = await listener.GetContextAsync();
        using MemoryStream
        body = new();
        await context.Request.InputStream.CopyToAsync(body);
        context.Response.Close();

        Assert.True(await flush);
        Assert.Equal("/v1/metrics", context.Request.Url.AbsolutePath);
        Assert.Equal("application/x-protobuf", context.Request.ContentType);
        string
        text = Encoding.UTF8.GetString(body.ToArray());
        // Protobuf stores metric names as plain UTF-8 bytes, so a text search of the body finds
        // them.
        Assert.Contains("ExecuteAction", text);
        Assert.Contains("HardwareInfo", text);
    }
}
