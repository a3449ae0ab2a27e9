using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

/// <summary>
/// Получение токена у IdP (OAuth2, form-urlencoded, ответ с access_token).
/// </summary>
internal sealed class IdPTokenGetter : ITokenProvider
{
    private readonly HttpClient _httpClient;
    private readonly IUriResolver _uriResolver;

    public IdPTokenGetter(HttpClient httpClient, IUriResolver uriResolver)
    {
        _httpClient = httpClient;
        _uriResolver = uriResolver;
    }

    public Task<JwtSecurityToken> RequestToken(UserIdentity identity, CancellationToken cancellationToken)
        => Send(identity, new Dictionary<string, string?> { ["user_id"] = identity.GetUserId(), ["device_id"] = identity.GetDeviceId() }, cancellationToken);

    public Task<JwtSecurityToken> RequestToken(TokenRequest request, CancellationToken cancellationToken)
        => Send(request, new Dictionary<string, string?>(), cancellationToken);

    public Task<JwtSecurityToken> RequestTokenWithCredentials(TokenRequest request, string username, string password, string clientSecret, CancellationToken cancellationToken)
        => Send(request, new Dictionary<string, string?> { ["username"] = username, ["password"] = password, ["client_secret"] = clientSecret }, cancellationToken);

    private async Task<JwtSecurityToken> Send(KeyBase key, Dictionary<string, string?> fields, CancellationToken cancellationToken)
    {
        fields["grant_type"] = fields.ContainsKey("password") ? "password" : "client_credentials";
        fields["client_id"] = key.GetLabel();
        if (key.GetScope() != null)
            fields["scope"] = key.GetScope();

        using var response = await _httpClient.PostAsync(_uriResolver.ResolveUri(key), new FormUrlEncodedContent(fields), cancellationToken);
        var body = await response.Content.ReadAsStringAsync();

        return new JwtSecurityToken((string)JObject.Parse(body)["access_token"]!);
    }
}
