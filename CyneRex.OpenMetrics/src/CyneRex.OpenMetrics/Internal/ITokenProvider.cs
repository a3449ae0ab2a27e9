/*
 * Asynchronously obtains JWT security tokens from either a user identity or a token request, with
 * each call taking a cancellation token.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Threading;
using System.Threading.Tasks;

internal interface ITokenProvider
{
    Task<JwtSecurityToken> RequestToken(UserIdentity identity, CancellationToken cancellationToken);

    Task<JwtSecurityToken> RequestToken(TokenRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Also passes a username, password and client secret along with the request.
    /// </summary>
    Task<JwtSecurityToken> RequestTokenWithCredentials(TokenRequest request, string username, string password, string clientSecret, CancellationToken cancellationToken);
}
