/*
 * Message handler that fetches a token for each request and attaches it as a Bearer Authorization
 * header before handing the request to the inner handler.
 */
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using CyneRex.OpenMetrics.Autorization;

sealed class AuthHandler : DelegatingHandler
{
    private readonly ITokenGenerator _tokenGenerator;

    public AuthHandler(ITokenGenerator tokenGenerator)
    {
        this._tokenGenerator = tokenGenerator;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        // A fresh token is awaited on every send, with no caching in this handler.
        var token = await _tokenGenerator.GetToken();

        // Дефолт для того, чтобы весь этот механизм мог быть 
        // необязательным.
        if (token == null)
            return new HttpResponseMessage { StatusCode = HttpStatusCode.OK };

        request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);

        return await base.SendAsync(request, cancellationToken);
    }

}
