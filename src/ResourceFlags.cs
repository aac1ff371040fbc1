internal static partial class ResourceStrings
{
	/// <summary>
	/// Option bits kept in ResourceStrings.flags.
	/// </summary>
	[System.Flags]
	private enum ResourceFlags
	{
		None = 0
	}
}
