// Stand-in for the Windows registry (Microsoft.Win32.Registry), compiled into the library only
// where the OS is not Windows. A key is a folder and a value is a text file, under the folder that
// the environment variable OPENMETRICS_REGISTRY names (default ~/.openmetrics-registry).
namespace Microsoft.Win32;

internal static class
    Registry
{
    public static RegistryKey
        CurrentUser
    {
        get
        {
            string
            root = Environment.GetEnvironmentVariable("OPENMETRICS_REGISTRY")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".openmetrics-registry");

            return new(Path.Combine(root, "HKEY_CURRENT_USER"));
        }
    }
}

internal sealed class
    RegistryKey
    : IDisposable
{
    private readonly string
        folder;

    public
        RegistryKey(string folder)
    {
        this.folder = folder;
    }

    public RegistryKey
        OpenSubKey(string name)
    {
        string
        path = Path.Combine(this.folder, name.Replace('\\', Path.DirectorySeparatorChar));

        return Directory.Exists(path) ? new(path) : null;
    }

    public object
        GetValue(string name)
    {
        string
        path = Path.Combine(this.folder, name);

        return File.Exists(path) ? File.ReadAllText(path) : null;
    }

    public void
        Dispose()
    {
    }
}
