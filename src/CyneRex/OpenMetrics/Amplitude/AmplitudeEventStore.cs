namespace CyneRex.OpenMetrics.Amplitude;

/// <summary>
/// Thread-safe store of the events not yet accepted by the analytics API; each entry keeps the
/// time it was made, in Unix milliseconds.
/// </summary>
internal sealed class
    AmplitudeEventStore
{
    private readonly List<CacheEntry>
        entries = new();

    public void
        Add(CacheEntry entry)
    {
        lock (this.entries)
        {
            this.entries.Add(entry);
        }
    }

    public CacheEntry[]
        GetEntries()
    {
        lock (this.entries)
        {
            return this.entries.ToArray();
        }
    }

    public void
        Remove(IEnumerable<CacheEntry> sent)
    {
        lock (this.entries)
        {
            foreach (CacheEntry entry in sent)
            {
                _ = this.entries.Remove(entry);
            }
        }
    }

    public void
        RemoveOlderThan(long unixMilliseconds)
    {
        lock (this.entries)
        {
            _ = this.entries.RemoveAll(entry => entry.GetTimestampMilliseconds() < unixMilliseconds);
        }
    }
}
