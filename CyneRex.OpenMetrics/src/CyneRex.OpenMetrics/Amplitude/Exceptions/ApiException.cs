/*
 * Exception that carries an ErrorKind code next to its message, which callers read back through
 * GetErrorCode.
 */
using System;

sealed class ApiException : Exception
{

    private readonly ErrorKind _name;

    public ErrorKind GetErrorCode() => this._name;

    /// <summary>
    /// Always tags the error as ApiKeyCannotBeEmpty; only the message text varies.
    /// </summary>
    public static ApiException Create(string message) => new ApiException(ErrorKind.ApiKeyCannotBeEmpty, message);


    public ApiException(ErrorKind name) => this._name = name;

    public ApiException(ErrorKind name, string message)
      : base(message)
    {
        this._name = name;
    }

    public ApiException(ErrorKind name, string message, Exception ex)
    : base(message, ex)
    {
        this._name = name;
    }
}
