using System.Net;

// The registry stand-in is process-wide, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OpenMetrics.Tests;

/// <summary>
/// Points the registry stand-in at a new empty folder and sets values under
/// HKEY_CURRENT_USER\Software\OpenMetrics.
/// </summary>
internal static class
    TestRegistry
{
    public static string
        Reset()
    {
        string
        root = Path.Combine(Path.GetTempPath(), "openmetrics-tests", Guid.NewGuid().ToString());

        Environment.SetEnvironmentVariable("OPENMETRICS_REGISTRY", root);
        return root;
    }

    public static void
        Set(string name, string value)
    {
        string
        key = Path.Combine(Environment.GetEnvironmentVariable("OPENMETRICS_REGISTRY"), "HKEY_CURRENT_USER", "Software", "OpenMetrics");

        _ = Directory.CreateDirectory(key);
        File.WriteAllText(Path.Combine(key, name), value);
    }
}

/// <summary>
/// Answers each request with the given function and keeps each request with its body.
/// </summary>
internal sealed class
    RecordingHandler
    : HttpMessageHandler
{
    private readonly Func<int, HttpResponseMessage>
        answer;

    public readonly List<(HttpRequestMessage Request, string Body)>
        Requests = new();

    public
        RecordingHandler(Func<int, HttpResponseMessage> answer)
    {
        this.answer = answer;
    }

    protected override async Task<HttpResponseMessage>
        SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        string
        body = request.Content is null ? null : await request.Content.ReadAsStringAsync(cancellationToken);

        lock (this.Requests)
        {
            this.Requests.Add((request, body));
            return this.answer(this.Requests.Count);
        }
    }

    public static HttpResponseMessage
        Status(HttpStatusCode code, string body = "")
    {
        return new(code) { Content = new StringContent(body) };
    }
}
