/// <summary>
/// Category of one error item; Unknown comes first, so it is the default value.
/// </summary>
internal enum ErrorCategory
{
	Unknown,
	Error,
	OperationCanceledException
}
