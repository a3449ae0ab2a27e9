internal sealed class HttpClientBufferContext
{
}
