namespace Global;

/// <summary>
/// Reads the product's values from the current user's registry key.
/// </summary>
internal static class
    UserAuthInfo
{
    private const string
        KeyPath = @"Software\OpenMetrics";

    /// <summary>
    /// True with the string value of name under HKEY_CURRENT_USER\Software\OpenMetrics; false
    /// with a null value and the reason in error.
    /// </summary>
    public static bool
        GetAuthInfoFromRegistry(
            string name,
            out string value,
            out string error
        )
    {
        value = null;
        error = null;
        try
        {
            using Microsoft.Win32.RegistryKey
            key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(KeyPath);

            if (key is null)
            {
                error = $@"HKEY_CURRENT_USER\{KeyPath} does not exist";
                return false;
            }

            value = key.GetValue(name) as string;
            if (value is null)
            {
                error = $@"HKEY_CURRENT_USER\{KeyPath} has no string value {name}";
                return false;
            }

            return true;
        }
        catch (Exception exception)
        {
            error = exception.Message;
            return false;
        }
    }
}
