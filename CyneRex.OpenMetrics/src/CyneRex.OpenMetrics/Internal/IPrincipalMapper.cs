/*
 * Converts a claims-based principal into a ClaimsUser through one Map method.
 */
using System.Security.Claims;

internal interface IPrincipalMapper
{
    ClaimsUser Map(ClaimsPrincipal principal);
}
