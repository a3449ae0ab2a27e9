using System.Collections.Generic;

internal interface ISessionState
{
    string SessionId();

    long ExpiresAt();

    IReadOnlyDictionary<string, object> Claims();

    void SetClaims(IReadOnlyDictionary<string, object> claims);
}
