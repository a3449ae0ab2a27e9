using System;

/// <summary>
/// Токен запрашивается по базовому адресу IdP без дополнительного пути.
/// </summary>
internal sealed class EmptyUriProvider : IUriResolver
{
    public Uri ResolveUri(KeyBase key) => new Uri(string.Empty, UriKind.Relative);
}
