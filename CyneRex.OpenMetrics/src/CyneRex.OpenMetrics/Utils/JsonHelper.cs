/*
 * Serializes any object to compact JSON using Json.NET's default settings.
 */
using Newtonsoft.Json;

static class JsonHelper
{
    public static string Serialize(object value)
    {
        return JsonConvert.SerializeObject(value);
    }

}
