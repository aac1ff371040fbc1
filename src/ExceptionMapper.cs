/*
 * Turns an exception into an ErrorKind plus an array of ErrorItem records for reporting.
 * MapException tests the exception against a fixed sequence of types and returns on the first
 * match, so the order of the checks decides which kind a subtype gets. Anything unmatched falls
 * through to a generic Unknown entry that carries only the message.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using FluentValidation;
using Microsoft.AspNetCore.JsonPatch.Exceptions;

internal static class ExceptionMapper
{
	public static System.ValueTuple<ErrorKind, ErrorItem[]> MapException(System.Exception exception)
	{
		System.ArgumentException argumentException = exception as System.ArgumentException;
		if (argumentException != null)
		{
			// ArgumentNullException and ArgumentOutOfRangeException derive from ArgumentException,
			// so they also end here.
			return new System.ValueTuple<ErrorKind, ErrorItem[]>(ErrorKind.ArgumentException, new ErrorItem[]
			{
				new ErrorItem
				{
					Category = ErrorCategory.Error,
					Message = argumentException.Message
				}
			});
		}
		FluentValidation.ValidationException validationException = exception as FluentValidation.ValidationException;
		if (validationException != null)
		{
			// The first item holds the exception's overall message and one item follows per
			// validation failure, so three failures yield four items.
			return new System.ValueTuple<ErrorKind, ErrorItem[]>(ErrorKind.ValidationException, (new ErrorItem[]
			{
				new ErrorItem
				{
					Category = ErrorCategory.Error,
					Message = validationException.Message
				}
			}).Concat(from failure in validationException.Errors
				select new ErrorItem
				{
					Category = ErrorCategory.Error,
					Message = failure.ErrorMessage,
					Failure = new Triple<string, string, FluentValidation.Severity>(failure.ErrorCode, failure.PropertyName, failure.Severity)
				}).ToArray<ErrorItem>());
		}
		FailureException failureException = exception as FailureException;
		if (failureException != null)
		{
			return new System.ValueTuple<ErrorKind, ErrorItem[]>(ErrorKind.DeltaParseException, new ErrorItem[]
			{
				new ErrorItem
				{
					// Unlike the other branches, the category comes from the exception itself, not
					// from a fixed value.
					Category = failureException.GetCode(),
					Message = failureException.Message
				}
			});
		}
		Microsoft.AspNetCore.JsonPatch.Exceptions.JsonPatchException jsonPatchException = exception as Microsoft.AspNetCore.JsonPatch.Exceptions.JsonPatchException;
		if (jsonPatchException != null)
		{
			// Patch errors share the validation kind but produce a single item without failure
			// details.
			return new System.ValueTuple<ErrorKind, ErrorItem[]>(ErrorKind.ValidationException, new ErrorItem[]
			{
				new ErrorItem
				{
					Category = ErrorCategory.Error,
					Message = jsonPatchException.Message
				}
			});
		}
		// TaskCanceledException is a subtype of OperationCanceledException, so it is matched here
		// before the broader check below.
		System.Threading.Tasks.TaskCanceledException taskCanceledException = exception as System.Threading.Tasks.TaskCanceledException;
		if (taskCanceledException != null)
		{
			return new System.ValueTuple<ErrorKind, ErrorItem[]>(ErrorKind.OperationCanceledException, new ErrorItem[]
			{
				new ErrorItem
				{
					Category = ErrorCategory.OperationCanceledException,
					Message = taskCanceledException.Message
				}
			});
		}
		System.OperationCanceledException operationCanceledException = exception as System.OperationCanceledException;
		if (operationCanceledException != null)
		{
			return new System.ValueTuple<ErrorKind, ErrorItem[]>(ErrorKind.OperationCanceledException, new ErrorItem[]
			{
				new ErrorItem
				{
					Category = ErrorCategory.OperationCanceledException,
					Message = operationCanceledException.Message
				}
			});
		}
		// Fallback for every other type; a null exception reaches here and fails on reading
		// Message.
		return new System.ValueTuple<ErrorKind, ErrorItem[]>(ErrorKind.Exception, new ErrorItem[]
		{
			new ErrorItem
			{
				Category = ErrorCategory.Unknown,
				Message = exception.Message
			}
		});
	}
}
