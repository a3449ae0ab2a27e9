/*
 * Exposes a single point in time, with its UTC offset, on request.
 */
using System;

internal interface ITimestamped
{
    DateTimeOffset GetTimestamp();
}
