/*
 * Holds a session identifier, a creation time and a replaceable property map behind getter methods
 * for an ITelemetryContext implementation; the identifier and time are fixed at construction,
 * while the properties can be swapped at any time.
 */
using System;

/// <summary>
/// The timestamp is set once, at construction, in Unix milliseconds.
/// </summary>
internal sealed class CacheEntry : ITelemetryContext
{
	private readonly string sessionId;

	private readonly long timestamp;

	/// <summary>
	/// Starts as null, so GetProperties returns null until SetProperties has been called.
	/// </summary>
	private System.Collections.Generic.IReadOnlyDictionary<string, object> properties;

	public CacheEntry(string sessionId)
	{
		this.sessionId = sessionId;
		this.timestamp = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetSessionId()
	{
		return this.sessionId;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public long GetTimestampMilliseconds()
	{
		return this.timestamp;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public System.Collections.Generic.IReadOnlyDictionary<string, object> GetProperties()
	{
		return this.properties;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetProperties(System.Collections.Generic.IReadOnlyDictionary<string, object> properties)
	{
		this.properties = properties;
	}
}
