/// <summary>
/// Holds three values as given.
/// </summary>
internal sealed class Triple<T1, T2, T3>
{
	private readonly T1 first;

	private readonly T2 second;

	private readonly T3 third;

	/// <summary>
	/// Stores the three arguments as given without checks, so each getter returns exactly what was
	/// passed, null included.
	/// </summary>
	public Triple(T1 first, T2 second, T3 third)
	{
		this.first = first;
		this.second = second;
		this.third = third;
	}

	public T1 GetFirst()
	{
		return this.first;
	}

	public T2 GetSecond()
	{
		return this.second;
	}

	public T3 GetThird()
	{
		return this.third;
	}
}
