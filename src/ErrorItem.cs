/// <summary>
/// One error reported by ExceptionMapper: its category, its message and, for a validation
/// failure, the failure's code, property and severity.
/// </summary>
internal sealed class ErrorItem
{
	public ErrorCategory yb;

	public string yc;

	public Triple<string, string, FluentValidation.Severity> yd;
}
