using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Ответ IdP с кодом ошибки превращается в исключение.
/// </summary>
sealed class ErrorStatusHandler : DelegatingHandler
{
    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        var response = await base.SendAsync(request, cancellationToken);

        if (!response.IsSuccessStatusCode)
            throw new ApiException(ErrorKind.UnexpectedError, $"IdP responded {(int)response.StatusCode} {response.ReasonPhrase}");

        return response;
    }
}
