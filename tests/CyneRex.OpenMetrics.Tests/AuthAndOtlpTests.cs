using System;
using System.Linq;
using System.Threading.Tasks;
using CyneRex.OpenMetrics.Autorization;
using CyneRex.OpenMetrics.Metrics;
using CyneRex.OpenMetrics.Otlp;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Win32;
using OpenMetrics.Meters;
using OpenMetrics.Metrics;
using OpenTelemetry.Metrics;
using Stubs;
using Xunit;

public sealed class AuthAndOtlpTests : IDisposable
{
    private readonly MetricsServer server = new MetricsServer(Wait.FreePort());

    private ServiceProvider Build(Action<IServiceCollection> configure)
    {
        var services = new ServiceCollection();
        services.AddLogging();
        configure(services);
        return services.BuildServiceProvider();
    }

    private string[] Lines(string prefix) => server.Received.Where(r => r.StartsWith(prefix)).ToArray();

    [Fact]
    public async Task OtlpRequestsCarryTheIdPBearerToken()
    {
        using var provider = Build(s => s.AddOAuth(server.BaseAddress + "token").AddOtlpAuth().AddOtlpMetrics(server.BaseAddress + "v1/metrics", b => { }));
        provider.GetRequiredService<MeterProvider>();
        DiagnosticsSoftwareMetrics.SelectAction.Add(1);
        provider.GetRequiredService<MeterProvider>().ForceFlush();

        var token = await provider.GetRequiredService<ITokenGenerator>().GetToken();
        Assert.Contains(Lines("otlp"), l => l.Contains("Authorization=Bearer " + token + " "));
    }

    [Fact]
    public void CountersOfBothMetersReachTheCollector()
    {
        using var provider = Build(s => s.AddOtlpMetrics(server.BaseAddress + "v1/metrics", b => { }));
        provider.GetRequiredService<MeterProvider>();
        DiagnosticsSoftwareMetrics.RecordAction.Add(2);
        DiagnosticsHardwareMetrics.HardwareInfo.Add(1);
        provider.GetRequiredService<MeterProvider>().ForceFlush();

        var line = Assert.Single(Lines("otlp"));
        Assert.Contains("record_action", line);
        Assert.Contains("hardware_info", line);
    }

    [Fact]
    public async Task TokenIsCachedUntilItExpires()
    {
        server.TokenLifetimeSeconds = 2;
        using var provider = Build(s => s.AddOAuth(server.BaseAddress + "token"));
        var generator = provider.GetRequiredService<ITokenGenerator>();

        var first = await generator.GetToken();
        Assert.Equal(first, await generator.GetToken());
        Assert.Single(Lines("idp"));

        await Task.Delay(3000);
        Assert.NotEqual(first, await generator.GetToken());
        Assert.Equal(2, Lines("idp").Length);
    }

    [Fact]
    public async Task IdPErrorStatusIsAnApiException()
    {
        using var provider = Build(s => s.AddOAuth(server.BaseAddress + "missing"));
        await Assert.ThrowsAsync<ApiException>(() => provider.GetRequiredService<ITokenGenerator>().GetToken());
    }

    [Fact]
    public void StaticInfoUserIdComesFromTheRegistry()
    {
        using (var key = Registry.CurrentUser.CreateSubKey(@"Software\CyneRex"))
        {
            key.SetValue("Login", "registry-user");
            key.SetValue("Key", "registry-key");
        }
        using var provider = Build(s => s.AddMetricsStaticInfo());
        Assert.Equal("registry-user", provider.GetRequiredService<IMetricsStaticInfo>().UserId);
    }

    public void Dispose() => server.Dispose();
}
