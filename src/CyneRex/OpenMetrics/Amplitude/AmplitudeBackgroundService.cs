using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace CyneRex.OpenMetrics.Amplitude;

/// <summary>
/// Every ExecutionInterval drops the stored events older than CollectionPeriod and, once
/// WritePeriod has passed since the last write, posts the stored events in one batch. Events leave
/// the store only when the API accepts them, so a failed post is tried again at the next write.
/// </summary>
internal sealed class
    AmplitudeBackgroundService
    : BackgroundService
{
    private readonly AmplitudeEventStore
        store;

    private readonly AmplitudeClient
        client;

    private readonly AmplitudeScheduleOptions
        schedule;

    private readonly ILogger<AmplitudeBackgroundService>
        logger;

    public
        AmplitudeBackgroundService(
            AmplitudeEventStore store,
            AmplitudeClient client,
            IOptions<AmplitudeScheduleOptions> schedule,
            ILogger<AmplitudeBackgroundService> logger
        )
    {
        this.store = store;
        this.client = client;
        this.schedule = schedule.Value;
        this.logger = logger;
    }

    protected override async Task
        ExecuteAsync(CancellationToken stoppingToken)
    {
        DateTimeOffset
        lastWrite = DateTimeOffset.UtcNow;

        using PeriodicTimer
        timer = new(this.schedule.ExecutionInterval);

        while (await timer.WaitForNextTickAsync(stoppingToken))
        {
            DateTimeOffset
            now = DateTimeOffset.UtcNow;

            this.store.RemoveOlderThan((now - this.schedule.CollectionPeriod).ToUnixTimeMilliseconds());

            CacheEntry[]
            entries = this.store.GetEntries();

            if (entries.Length == 0 || now - lastWrite < this.schedule.WritePeriod)
            {
                continue;
            }

            lastWrite = now;
            try
            {
                await this.client.SendEventsAsync(entries.Select(entry => entry.GetProperties()), stoppingToken);
                this.store.Remove(entries);
            }
            catch (Exception exception) when (!stoppingToken.IsCancellationRequested)
            {
                this.logger.LogWarning(exception, "Posting {Count} analytics events failed; they are kept for the next write", entries.Length);
            }
        }
    }
}
