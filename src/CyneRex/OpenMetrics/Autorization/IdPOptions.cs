/*
 * Identity-provider settings: a base Uri, null until the internal SetUri runs, and an HTTP handler
 * lifetime that defaults to two minutes.
 */
namespace CyneRex.OpenMetrics.Autorization;

public class
    IdPOptions
{
    private Uri
        uri;

    internal TimeSpan
        HandlerLifetime = TimeSpan.FromMinutes(2.0);

    public Uri
        Uri
    {
        get
        {
            return this.uri;
        }
    }

    internal void
        SetUri(Uri value)
    {
        this.uri = value;
    }
}
