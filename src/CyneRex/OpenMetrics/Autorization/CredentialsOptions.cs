/*
 * Options class whose SectionName names a configuration section. It holds optional login and
 * password-hash overrides, each null until set, through plain get/set over private fields.
 */
namespace CyneRex.OpenMetrics.Autorization;

public class
    CredentialsOptions
{
    private string?
        login;

    private string?
        passwordHash;

    public static string
        SectionName
    {
        get;
    } = "TokenGenerator";

    public string?
        LoginOverride
    {
        get
        {
            return this.login;
        }
        set
        {
            this.login = value;
        }
    }

    public string?
        PasswordHashOverride
    {
        get
        {
            return this.passwordHash;
        }
        set
        {
            this.passwordHash = value;
        }
    }
}
