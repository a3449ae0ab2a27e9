/*
 * Posts an UploadPayload as indented JSON through the injected HttpClient and returns the response
 * body as a string. The request sets no URI, so the client's BaseAddress has to supply it.
 */
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

internal sealed class ApiClient
{
    private readonly HttpClient _httpClient;

    public ApiClient(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    public async Task<string> PostEventsAsync(UploadPayload data, CancellationToken clt)
    {
        using var request = new HttpRequestMessage();

        request.Method = HttpMethod.Post;

        // Null properties are dropped, so an unset Options sends no "options" key at all.
        request.Content = new StringContent(JsonConvert.SerializeObject(data, Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }),
                                            Encoding.UTF8, "application/json");

        return await Send(request, clt);
    }

    private async Task<string> Send(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        using var response = await _httpClient.SendAsync(request, cancellationToken);

        // A non-success status throws HttpRequestException before the body is read.
        response.EnsureSuccessStatusCode();

        return await response.Content.ReadAsStringAsync();
    }

}
