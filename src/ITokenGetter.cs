/// <summary>
/// Obtains a JWT from the identity provider, either by refresh token or by token request.
/// </summary>
internal interface
    ITokenGetter
{
    System.Threading.Tasks.Task<System.IdentityModel.Tokens.Jwt.JwtSecurityToken>
        GetTokenAsync(RefreshTokenRequest request, System.Threading.CancellationToken cancellationToken);

    System.Threading.Tasks.Task<System.IdentityModel.Tokens.Jwt.JwtSecurityToken>
        GetTokenAsync(TokenRequest request, System.Threading.CancellationToken cancellationToken);

    /// <summary>
    /// Overload taking the client id, client secret and scope alongside the request.
    /// </summary>
    System.Threading.Tasks.Task<System.IdentityModel.Tokens.Jwt.JwtSecurityToken>
        GetTokenAsync(TokenRequest request, string clientId, string clientSecret, string scope, System.Threading.CancellationToken cancellationToken);
}
