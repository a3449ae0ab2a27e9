/*
 * Translates a caught exception into an error category and an array of error details. The case is
 * chosen by the exception's runtime type, and any other exception becomes an unexpected-error
 * entry carrying its message.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using FluentValidation;

using Microsoft.AspNetCore.JsonPatch.Exceptions;

internal static class ExceptionMapper
{
    /// <summary>
    /// Arms are tried top to bottom, so TaskCanceledException must stay ahead of its base
    /// OperationCanceledException. For a validation exception the array holds the summary message
    /// first, then one entry per failure with its code, property name and severity.
    /// </summary>
    public static (ErrorCategory, ErrorDetail[]) MapException(Exception ex) => ex switch
    {
        ArgumentException e
            => (ErrorCategory.ArgumentError, [new ErrorDetail { ErrorType = ErrorKind.ArgumentError, Description = e.Message }]),
        ValidationException valEx
            => (ErrorCategory.ValidationException, [.. new[]
            {
                new ErrorDetail { ErrorType = ErrorKind.ArgumentError, Description = valEx.Message }
            }.Concat(valEx.Errors.Select(ex1 => new ErrorDetail { ErrorType = ErrorKind.ArgumentError, Description = ex1.ErrorMessage, Detail = new(ex1.ErrorCode, ex1.PropertyName, ex1.Severity) }))]),
        ApiException apiEx
            => (ErrorCategory.PlatformError, [new ErrorDetail { ErrorType = apiEx.GetErrorCode(), Description = apiEx.Message }]),
        JsonPatchException jsonPatch
            => (ErrorCategory.ValidationException, [new ErrorDetail { ErrorType = ErrorKind.ArgumentError, Description = jsonPatch.Message }]),
        TaskCanceledException taskEx
            => (ErrorCategory.Timeout, [new ErrorDetail { ErrorType = ErrorKind.Timeout, Description = taskEx.Message }]),
        OperationCanceledException exc
            => (ErrorCategory.Timeout, [new ErrorDetail { ErrorType = ErrorKind.Timeout, Description = exc.Message }]),
        _ => (
            ErrorCategory.UnexpectedError, [new ErrorDetail()
        {
            ErrorType = ErrorKind.UnexpectedError,
            Description = ex.Message
        }]),
    };
}
