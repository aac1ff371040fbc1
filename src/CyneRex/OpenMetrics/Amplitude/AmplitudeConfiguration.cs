namespace CyneRex.OpenMetrics.Amplitude;

/// <summary>
/// The API key that AmplitudeClient sends with each batch.
/// </summary>
public class
    AmplitudeConfiguration
{
    private string
        apiToken;

    public string
        ApiToken
    {
        get
        {
            return this.apiToken;
        }
    }

    public void
        SetApiToken(string value)
    {
        this.apiToken = value;
    }
}
