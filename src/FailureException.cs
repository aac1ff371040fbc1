/// <summary>
/// Exception carrying an ErrorCategory that GetCode returns. Its constructors mirror the standard
/// Exception ones, with the category added.
/// </summary>
internal sealed class
    FailureException
: System.Exception
{
    private readonly ErrorCategory
        category;

    public
        FailureException(ErrorCategory category)
    {
        this.category = category;
    }

    public
        FailureException(ErrorCategory category, string message) : base(message)
    {
        this.category = category;
    }

    public
        FailureException(ErrorCategory category, string message, System.Exception innerException) : base(message, innerException)
    {
        this.category = category;
    }

    public ErrorCategory
        GetCode()
    {
        return this.category;
    }

    /// <summary>
    /// Uses default(ErrorCategory), the enum's zero value, so callers who need a specific category
    /// must use a constructor.
    /// </summary>
    public static FailureException
        Create(string message)
    {
        return new(default(ErrorCategory), message);
    }
}
