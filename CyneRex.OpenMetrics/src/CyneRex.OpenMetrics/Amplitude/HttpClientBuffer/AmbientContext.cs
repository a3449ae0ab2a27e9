/*
 * Holds one HttpClientBufferContext per async flow through AsyncLocal, so a value set in a flow is
 * seen there and in tasks started afterwards, but not by callers further up.
 */
using System;
using System.Threading;

internal static class AmbientContext
{
    private static readonly AsyncLocal<HttpClientBufferContext> _httpClientBufferCurrent = new AsyncLocal<HttpClientBufferContext>();

    public static HttpClientBufferContext GetCurrent()
    {
        return _httpClientBufferCurrent.Value;
    }

    public static void SetCurrent(HttpClientBufferContext value)
    {
        _httpClientBufferCurrent.Value = value;
    }

    internal sealed class NoopScope : IDisposable
    {
        /// <summary>
        /// Shared disposable whose Dispose does nothing.
        /// </summary>
        public static readonly NoopScope Instance = new NoopScope();

        public void Dispose()
        {
        }
    }
}
