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
        Assert.Equal(3, items.Length);
        Assert.Equal("invalid", items[0].yc);
        Assert.Null(items[0].yd);
        Assert.Equal("low", items[2].yc);
        Assert.Equal("Range", items[2].yd.GetFirst());
        Assert.Equal("Age", items[2].yd.GetSecond());
        Assert.Equal(Severity.Warning, items[2].yd.GetThird());

        (kind, items) = ExceptionMapper.MapException(new TaskCanceledException("late"));
        Assert.Equal(ErrorKind.OperationCanceledException, kind);
        Assert.Equal(ErrorCategory.OperationCanceledException, items[0].yb);

        (kind, items) = ExceptionMapper.MapException(new FailureException(ErrorCategory.OperationCanceledException, "stopped"));
        Assert.Equal(ErrorKind.DeltaParseException, kind);
        Assert.Equal(ErrorCategory.OperationCanceledException, items[0].yb);

        (kind, items) = ExceptionMapper.MapException(FailureException.Create("plain"));
        Assert.Equal(ErrorCategory.Unknown, items[0].yb);

        (kind, items) = ExceptionMapper.MapException(new InvalidOperationException("other"));
        Assert.Equal(ErrorKind.Exception, kind);
        Assert.Equal(ErrorCategory.Unknown, items[0].yb);
        Assert.Equal("other", items[0].yc);
    }
}
