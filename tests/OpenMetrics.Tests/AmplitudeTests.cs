/*
 * Drives the event pipeline in one process: the producer fills the store, and the background
 * service's timer posts through AmplitudeClient. A RecordingHandler replaces the network as the
 * primary HTTP handler, recording each request and answering with the status the test picks.
 * RunUntil starts the hosted service, polls a condition, stops the service and asserts the
 * condition, so each test checks state after the timer has run.
 */
using System.Net;
using System.Text.Json;
using CyneRex.OpenMetrics.Amplitude;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace OpenMetrics.Tests;

public class
    AmplitudeTests
{
    [Fact]
    public async Task
        SentEventsArePostedInOneBatch()
    {
        RecordingHandler
        handler = new(_ => RecordingHandler.Status(HttpStatusCode.OK));

        await using ServiceProvider
        provider = BuildProvider(handler);

        IAmplitudeProducer
        producer = provider.GetRequiredService<IAmplitudeProducer>();
        producer.SendMessage("Opened", new Dictionary<string, object> { ["tool"] = "browser" });
        producer.SendMessage("Closed", new Dictionary<string, object>());

        // Both messages are stored before the service starts, so with a write period of zero the
        // first tick that sees entries posts them together.
        await RunUntil(provider, () => handler.Requests.Count >= 1);

        (HttpRequestMessage request, string body) = handler.Requests[0];
        // The base address ends in a slash, so the relative 2/httpapi is appended to it instead of
        // replacing its last segment.
        Assert.Equal("http://analytics.test/2/httpapi", request.RequestUri.ToString());

        using JsonDocument
        batch = JsonDocument.Parse(body);
        Assert.Equal("<AMPLITUDE_API_KEY>", batch.RootElement.GetProperty("api_key").GetString());

        JsonElement[]
        events = batch.RootElement.GetProperty("events").EnumerateArray().ToArray();
        Assert.Equal(new[] { "Opened", "Closed" }, events.Select(e => e.GetProperty("event_type").GetString()));
        Assert.Equal("user-7", events[0].GetProperty("user_id").GetString());
        Assert.Equal("browser", events[0].GetProperty("event_properties").GetProperty("tool").GetString());
        Assert.True(events[0].GetProperty("time").GetInt64() > 0);
        Assert.False(string.IsNullOrEmpty(events[0].GetProperty("os_name").GetString()));
        Assert.True(events[0].GetProperty("user_properties").TryGetProperty("product_name", out _));
    }

    [Fact]
    public async Task
        FailedPostIsTriedAgainWithTheSameEvents()
    {
        // The first request is answered 500, so EnsureSuccessStatusCode throws and the service
        // logs and keeps the event. The next tick posts it again and, on 200, removes it from the
        // store.
        RecordingHandler
        handler = new(count => RecordingHandler.Status(count == 1 ? HttpStatusCode.InternalServerError : HttpStatusCode.OK));

        await using ServiceProvider
        provider = BuildProvider(handler);

        provider.GetRequiredService<IAmplitudeProducer>().SendMessage("Saved", new Dictionary<string, object>());

        AmplitudeEventStore
        store = provider.GetRequiredService<AmplitudeEventStore>();

        await RunUntil(provider, () => handler.Requests.Count >= 2 && store.GetEntries().Length == 0);

        // Equal bodies show that the retry sends the same stored entries again rather than a
        // changed batch.
        Assert.Equal(handler.Requests[0].Body, handler.Requests[1].Body);
        Assert.Contains("\"Saved\"", handler.Requests[1].Body);
    }

    [Fact]
    public async Task
        EventsOlderThanTheCollectionPeriodAreDroppedUnsent()
    {
        RecordingHandler
        handler = new(_ => RecordingHandler.Status(HttpStatusCode.OK));

        await using ServiceProvider
        provider = BuildProvider(handler, collectionPeriod: 0);

        provider.GetRequiredService<IAmplitudeProducer>().SendMessage("Stale", new Dictionary<string, object>());

        AmplitudeEventStore
        store = provider.GetRequiredService<AmplitudeEventStore>();

        await RunUntil(provider, () => store.GetEntries().Length == 0);

        Assert.Empty(handler.Requests);
    }

    private static ServiceProvider
        BuildProvider(RecordingHandler handler, double collectionPeriod = 120)
    {
        // The user id is written before any service is resolved, because AmplitudeStaticInfo reads
        // it once when it is built; the first test expects it as user_id.
        _ = TestRegistry.Reset();
        TestRegistry.Set("OpenMetricsUserId", "user-7");

        ServiceCollection
        services = new();
        _ = services.AddLogging().UseAmplitudeMetricsServices();
        _ = services
            .AddHttpClient<AmplitudeClient>(c => c.BaseAddress = new("http://analytics.test/"))
            .ConfigurePrimaryHttpMessageHandler(() => handler);
        _ = services.Configure<AmplitudeScheduleOptions>(o =>
        {
            // A 50 ms tick and a zero write period keep each test short, since the write-period
            // check then never holds back a post.
            o.SetExecutionInterval(0.05);
            o.SetWritePeriod(0);
            o.SetCollectionPeriod(collectionPeriod);
        });

        return services.BuildServiceProvider();
    }

    private static async Task
        RunUntil(IServiceProvider provider, Func<bool> done)
    {
        IHostedService
        service = provider.GetServices<IHostedService>().Single();

        await service.StartAsync(CancellationToken.None);
        // Polls at most 200 times 50 ms, about ten seconds, then stops the service; the final
        // assert fails the test if the condition never held.
        for (int i = 0; i < 200 && !done(); i++)
        {
            await Task.Delay(50);
        }

        await service.StopAsync(CancellationToken.None);
        Assert.True(done());
    }
}
