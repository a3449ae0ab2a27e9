/*
 * Bundles two disposables into one handle; disposing it releases the second, which may be null,
 * before the first.
 */
using System;

internal static class DisposableExtensions
{
    public static IDisposable Combine(this IDisposable first, IDisposable? second)
        => new CombinedDisposable(first, second);


    sealed class CombinedDisposable : IDisposable
    {
        private readonly IDisposable _first;

        private readonly IDisposable? _second;
        public CombinedDisposable(IDisposable first, IDisposable? second)
        {
            _first = first;
            _second = second;
        }

        public void Dispose()
        {
            _second?.Dispose();
            _first?.Dispose();
        }
    }
}
