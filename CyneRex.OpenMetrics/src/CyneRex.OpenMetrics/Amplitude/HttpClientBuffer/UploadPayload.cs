using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// JSON request body whose three optional properties serialize under the keys api_key, events and
/// options.
/// </summary>
internal sealed class UploadPayload
{
    [JsonProperty("api_key")]
    public string? ApiKey { get; set; }
    [JsonProperty("events")]
    public IReadOnlyList<AmplitudeEvent>? Events { get; set; }
    [JsonProperty("options")]
    public object? Options { get; set; }
}
