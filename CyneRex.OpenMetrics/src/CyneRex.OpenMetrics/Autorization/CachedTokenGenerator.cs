using System;
using System.Threading;
using System.Threading.Tasks;
using CyneRex.OpenMetrics.Autorization;
using Microsoft.Extensions.Caching.Memory;

/// <summary>
/// Токен IdP, закэшированный до истечения его срока.
/// </summary>
internal sealed class CachedTokenGenerator : ITokenGenerator
{
    private readonly IMemoryCache _cache;
    private readonly IServiceProvider _serviceProvider;

    public CachedTokenGenerator(IMemoryCache cache, IServiceProvider serviceProvider)
    {
        _cache = cache;
        _serviceProvider = serviceProvider;
    }

    public async Task<string> GetToken()
    {
        if (_cache.TryGetValue(nameof(CachedTokenGenerator), out string token))
            return token;

        using var scoped = _serviceProvider.GetScopedService<ITokenProvider>();
        var jwt = await scoped.GetInstance().RequestToken(new TokenRequest(), CancellationToken.None);

        return _cache.Set(nameof(CachedTokenGenerator), jwt.RawData, new DateTimeOffset(jwt.ValidTo, TimeSpan.Zero));
    }
}
