/*
 * Contract for asynchronously getting a token as a string.
 */
namespace CyneRex.OpenMetrics.Autorization;

public interface
    ITokenGenerator
{
    Task<string>
        GetToken();
}
