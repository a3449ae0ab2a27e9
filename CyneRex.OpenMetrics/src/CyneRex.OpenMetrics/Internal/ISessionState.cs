/*
 * Exposes a session's event type, a numeric time and a read-only property map that can be set.
 */
using System.Collections.Generic;

internal interface ISessionState
{
    string EventType();

    long Time();

    IReadOnlyDictionary<string, object> Properties();

    void SetProperties(IReadOnlyDictionary<string, object> properties);
}
