/*
 * Supplies metadata as a read-only map from string keys to string values.
 */
using System.Collections.Generic;

internal interface IMetadataSource
{
    IReadOnlyDictionary<string, string> GetMetadata();
}
