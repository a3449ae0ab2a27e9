/*
 * Maps a KeyBase key to a Uri through its single method.
 */
using System;

internal interface IUriResolver
{
    Uri ResolveUri(KeyBase key);
}
