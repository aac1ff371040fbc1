/// <summary>
/// The kinds of failure that ExceptionMapper reports.
/// </summary>
internal enum ErrorKind
{
	Exception,
	ArgumentException,
	ValidationException,
	DeltaParseException,
	OperationCanceledException
}
