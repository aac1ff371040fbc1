namespace CyneRex.OpenMetrics.Amplitude;

/// <summary>
/// Schedule of AmplitudeBackgroundService; each setter takes seconds.
/// </summary>
public class
    AmplitudeScheduleOptions
{
    private TimeSpan
        executionInterval,
        collectionPeriod,
        writePeriod;

    /// <summary>
    /// How often the background service runs.
    /// </summary>
    public TimeSpan
        ExecutionInterval
    {
        get
        {
            return this.executionInterval;
        }
    }

    /// <summary>
    /// How long an event is kept before it is dropped unsent.
    /// </summary>
    public TimeSpan
        CollectionPeriod
    {
        get
        {
            return this.collectionPeriod;
        }
    }

    /// <summary>
    /// The least time between two writes to the analytics API.
    /// </summary>
    public TimeSpan
        WritePeriod
    {
        get
        {
            return this.writePeriod;
        }
    }

    public void
        SetExecutionInterval(double seconds)
    {
        this.executionInterval = TimeSpan.FromSeconds(seconds);
    }

    public void
        SetCollectionPeriod(double seconds)
    {
        this.collectionPeriod = TimeSpan.FromSeconds(seconds);
    }

    public void
        SetWritePeriod(double seconds)
    {
        this.writePeriod = TimeSpan.FromSeconds(seconds);
    }
}
