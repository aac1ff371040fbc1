/*
 * Passes ExceptionMapper.MapException one exception of each handled kind and checks the ErrorKind
 * and ErrorItem array it returns. A FluentValidation exception yields its own message first and
 * then its failures, each carrying an error code, a property name and a severity. Cancellation,
 * FailureException and any other exception each map to their own kind and category.
 */
using FluentValidation;
using FluentValidation.Results;

namespace OpenMetrics.Tests;

public class
    ExceptionMapperTests
{
    [Fact]
    public void
        EachExceptionMapsToItsKindAndCategory()
    {
        (ErrorKind kind, ErrorItem[] items) = ExceptionMapper.MapException(new ValidationException(
            "invalid",
            new[]
            {
                new ValidationFailure("Name", "empty") { ErrorCode = "NotEmpty", Severity = Severity.Error },
                new ValidationFailure("Age", "low") { ErrorCode = "Range", Severity = Severity.Warning },
            }
        ));
        Assert.Equal(ErrorKind.ValidationException, kind);
        // Two failures give three items: the exception message comes first with a null Failure,
        // then the failures in order, so index 2 is the Age warning.
        Assert.Equal(3, items.Length);
        Assert.Equal("invalid", items[0].Message);
        Assert.Null(items[0].Failure);
        Assert.Equal("low", items[2].Message);
        // Failure is read as three parts: error code, property name, severity.
        Assert.Equal("Range", items[2].Failure.GetFirst());
        Assert.Equal("Age", items[2].Failure.GetSecond());
        Assert.Equal(Severity.Warning, items[2].Failure.GetThird());

        (kind, items) = ExceptionMapper.MapException(new TaskCanceledException("late"));
        // TaskCanceledException derives from OperationCanceledException, so it maps as a
        // cancellation.
        Assert.Equal(ErrorKind.OperationCanceledException, kind);
        Assert.Equal(ErrorCategory.OperationCanceledException, items[0].Category);

        (kind, items) = ExceptionMapper.MapException(new FailureException(ErrorCategory.OperationCanceledException, "stopped"));
        // A FailureException keeps the category it was built with, while its kind is
        // DeltaParseException.
        Assert.Equal(ErrorKind.DeltaParseException, kind);
        Assert.Equal(ErrorCategory.OperationCanceledException, items[0].Category);

        (kind, items) = ExceptionMapper.MapException(FailureException.Create("plain"));
        // Created from a message alone, it falls back to the Unknown category.
        Assert.Equal(ErrorCategory.Unknown, items[0].Category);

        (kind, items) = ExceptionMapper.MapException(new InvalidOperationException("other"));
        // Any other exception maps to the general kind with the Unknown category and keeps its own
        // message.
        Assert.Equal(ErrorKind.Exception, kind);
        Assert.Equal(ErrorCategory.Unknown, items[0].Category);
        Assert.Equal("other", items[0].Message);
    }
}
