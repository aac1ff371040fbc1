/// <summary>
/// One error reported by ExceptionMapper: its category, its message and, for a validation
/// failure, the failure's code, property and severity.
/// </summary>
internal sealed class ErrorItem
{
	public ErrorCategory Category;

	public string Message;

	public Triple<string, string, FluentValidation.Severity> Failure;
}
