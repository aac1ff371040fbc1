internal static class TimeSource
{
	/// <summary>
	/// The current UTC time in ticks.
	/// </summary>
	public static long kp()
	{
		return System.DateTime.UtcNow.Ticks;
	}
}
