/// <summary>
/// Immutable pair of a name and a description, both set once by the constructor and exposed through
/// getters.
/// </summary>
internal sealed class NamedDescription
{
	private readonly string name;

	private readonly string description;

	public NamedDescription(string name, string description)
	{
		this.name = name;
		this.description = description;
	}

	public string GetName()
	{
		return this.name;
	}

	public string GetDescription()
	{
		return this.description;
	}
}
