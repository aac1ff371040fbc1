using System.Net.Http.Json;
using Microsoft.Extensions.Options;

namespace CyneRex.OpenMetrics.Amplitude;

/// <summary>
/// Typed client of the analytics HTTP API.
/// </summary>
public class
    AmplitudeClient
{
    private readonly HttpClient
        httpClient;

    private readonly AmplitudeConfiguration
        configuration;

    public
        AmplitudeClient(
            HttpClient httpClient,
            IOptions<AmplitudeConfiguration> configuration
        )
    {
        this.httpClient = httpClient;
        this.configuration = configuration.Value;
    }

    /// <summary>
    /// Posts the events in one batch; an answer outside 2xx throws HttpRequestException.
    /// </summary>
    public async Task
        SendEventsAsync(
            IEnumerable<IReadOnlyDictionary<string, object>> events,
            CancellationToken cancellationToken
        )
    {
        Dictionary<string, object>
        batch = new()
        {
            ["api_key"] = this.configuration.ApiToken,
            ["events"] = events,
        };

        using HttpResponseMessage
        response = await this.httpClient.PostAsJsonAsync("2/httpapi", batch, cancellationToken);

        _ = response.EnsureSuccessStatusCode();
    }
}
