using FluentValidation;

internal enum ErrorKind
{
    UnexpectedError,
    ArgumentError,
    Timeout,
    ApiKeyCannotBeEmpty,
}

internal enum ErrorCategory
{
    UnexpectedError,
    ArgumentError,
    ValidationException,
    PlatformError,
    Timeout,
}

internal sealed class ErrorDetail
{
    public ErrorKind ErrorType { get; set; }

    public string? Description { get; set; }

    public (string Code, string Property, Severity Severity) Detail { get; set; }
}
