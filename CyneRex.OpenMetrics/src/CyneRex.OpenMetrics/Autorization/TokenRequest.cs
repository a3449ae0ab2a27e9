internal sealed class TokenRequest : KeyBase
{
}
