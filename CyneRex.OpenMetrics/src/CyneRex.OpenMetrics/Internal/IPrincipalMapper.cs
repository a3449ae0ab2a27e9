using System.Security.Claims;

internal interface IPrincipalMapper
{
    UserIdentity2 Map(ClaimsPrincipal principal);
}
