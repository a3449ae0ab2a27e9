/*
 * Builds a relative URI by placing the key's string between two resolved fixed fragments.
 */
using System;

internal sealed class ApiUriBuilder : IUriResolver
{
    public Uri ResolveUri(KeyBase key)
    {
        var uriString = StringResolver.ResolveString(1648622861) + key.GetKey() + StringResolver.ResolveString(1648622904);

        return new Uri(uriString, UriKind.Relative);
    }
}
