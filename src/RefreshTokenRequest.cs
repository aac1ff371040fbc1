/// <summary>
/// Refresh token for a refresh_token grant at the identity provider.
/// </summary>
internal sealed class
    RefreshTokenRequest
{
    private readonly string
        refreshToken;

    public
        RefreshTokenRequest(string refreshToken)
    {
        this.refreshToken = refreshToken;
    }

    public string
        GetRefreshToken()
    {
        return this.refreshToken;
    }
}
