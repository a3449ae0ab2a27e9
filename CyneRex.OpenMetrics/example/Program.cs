// Example caller of CyneRex.OpenMetrics: sends a few Amplitude events and OTLP counters to the servers at the
// address given on the command line (the stand-in in stubs/MetricsServer by default), then exits.
using System;
using System.Collections.Generic;
using System.Threading;
using CyneRex.OpenMetrics.Amplitude;
using CyneRex.OpenMetrics.Autorization;
using CyneRex.OpenMetrics.Metrics;
using CyneRex.OpenMetrics.Otlp;
using Diagnostic.DataCollectors;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Http;
using Microsoft.Win32;
using OpenMetrics.Meters;
using OpenMetrics.Metrics;
using OpenTelemetry.Metrics;

internal sealed class ExampleStaticInfo : IAmplitudeStaticInfo
{
    public ExampleStaticInfo(IMetricsStaticInfo metricsStaticInfo) => UserId = metricsStaticInfo.UserId;

    public string UserId { get; }
    public string ProductId => "cynerex-example";
    public string ProductName => "CyneRex";
    public string ProductLocale => "en-US";
    public string AppVersion => "1.0.0";
    public string Platform => "Desktop";
    public string OsName => Environment.OSVersion.Platform.ToString();
    public string OsVersion => Environment.OSVersion.VersionString;
    public string Language => "en";
}

internal static class Program
{
    private static void Main(string[] args)
    {
        var server = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";

        // the login that the product keeps in the registry after sign-in
        using (var key = Registry.CurrentUser.CreateSubKey(@"Software\CyneRex"))
        {
            key.SetValue("Login", "example-user");
            key.SetValue("Key", "example-key");
        }

        using var host = Host.CreateDefaultBuilder().ConfigureServices(services =>
        {
            services.AddMetricsStaticInfo();
            services.AddSingleton<IAmplitudeStaticInfo, ExampleStaticInfo>();
            services.UseAmplitudeMetricsServices();
            services.Configure<HttpClientFactoryOptions>("ApiClient", options => options.HttpClientActions.Add(client => client.BaseAddress = new Uri(server + "2/httpapi")));
            services.AddOAuth(server + "token");
            services.AddOtlpAuth();
            services.AddOtlpMetrics(server + "v1/metrics", builder => { });
        }).Build();
        host.Start();

        Console.WriteLine("user id: " + host.Services.GetRequiredService<IMetricsStaticInfo>().UserId);
        var producer = host.Services.GetRequiredService<IAmplitudeProducer>();
        producer.SendMessage(nameof(MetricEvent.OpenTool), new Dictionary<string, object> { ["tool"] = "example" });
        producer.SendMessage(nameof(MetricEvent.OpenProject), null);
        DiagnosticsSoftwareMetrics.Tool.Add(1);
        DiagnosticsSoftwareMetrics.ExecuteAction.Add(3);
        DiagnosticsHardwareMetrics.HardwareInfo.Add(1);

        Thread.Sleep(TimeSpan.FromSeconds(12)); // one flush of the event queue
        host.Services.GetRequiredService<MeterProvider>().ForceFlush(); // one export of the counters
        host.StopAsync().Wait();
    }
}
