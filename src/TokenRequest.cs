/// <summary>
/// Login and password hash for a password grant at the identity provider.
/// </summary>
internal sealed class
    TokenRequest
{
    private readonly string
        login,
        passwordHash;

    public
        TokenRequest(string login, string passwordHash)
    {
        this.login = login;
        this.passwordHash = passwordHash;
    }

    public string
        GetLogin()
    {
        return this.login;
    }

    public string
        GetPasswordHash()
    {
        return this.passwordHash;
    }
}
