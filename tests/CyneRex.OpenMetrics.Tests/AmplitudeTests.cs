using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CyneRex.OpenMetrics.Amplitude;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Http;
using Newtonsoft.Json.Linq;
using Stubs;
using Xunit;

public sealed class StaticInfo : IAmplitudeStaticInfo
{
    public string UserId => "user-1";
    public string ProductId => "product";
    public string ProductName => "CyneRex";
    public string ProductLocale => "ru-RU";
    public string AppVersion => "1.0";
    public string Platform => "Desktop";
    public string OsName => "Linux";
    public string OsVersion => "6";
    public string Language => "ru";
}

internal static class Wait
{
    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public static bool For(Func<bool> condition, double seconds = 10)
    {
        var watch = Stopwatch.StartNew();
        while (!condition())
        {
            if (watch.Elapsed.TotalSeconds > seconds)
                return false;
            Thread.Sleep(50);
        }
        return true;
    }
}

// The queue, the daily counter file and the flush service are shared, so these run one after another.
public sealed class AmplitudeTests : IDisposable
{
    private readonly MetricsServer server = new MetricsServer(Wait.FreePort());
    private IHost host;

    private IAmplitudeProducer Start(int maxErrors = 30, int maxPerDay = 120, int errorDelaySeconds = 30, int counter = 0)
    {
        host = Host.CreateDefaultBuilder().ConfigureServices(services =>
        {
            services.AddSingleton<IAmplitudeStaticInfo, StaticInfo>();
            services.UseAmplitudeMetricsServices();
            services.Configure<HttpClientFactoryOptions>("ApiClient", o => o.HttpClientActions.Add(c => c.BaseAddress = new Uri(server.BaseAddress + "2/httpapi")));
            services.PostConfigure<BatchSettings>(o =>
            {
                o.SetMaxErrors(maxErrors);
                o.SetMaxPerDay(maxPerDay);
                o.SetFlushIntervalSeconds(1);
                o.SetBackoffSeconds(errorDelaySeconds);
            });
        }).Build();
        host.Services.GetRequiredService<SharedCounterFile>().SaveCount(counter);
        host.Start();
        return host.Services.GetRequiredService<IAmplitudeProducer>();
    }

    private string[] Events => server.Received.Where(r => r.StartsWith("amplitude")).ToArray();

    [Fact]
    public void EventsReachTheApiInOneBatchAndEmptyTypesAreDropped()
    {
        var producer = Start();
        producer.SendMessage("OpenTool", new Dictionary<string, object> { ["tool"] = "recorder" });
        producer.SendMessage("", null);
        producer.SendMessage("OpenProject", null);

        Assert.True(Wait.For(() => Events.Length >= 2));
        Thread.Sleep(1500);
        Assert.Equal(2, Events.Length);
        Assert.Contains("event OpenTool user_id=user-1", Events[0]);
        Assert.Contains("{\"tool\":\"recorder\"}", Events[0]);
        Assert.Contains("event OpenProject", Events[1]);
        Assert.Equal(2, host.Services.GetRequiredService<SharedCounterFile>().LoadCount());
    }

    [Fact]
    public void PayloadCarriesKeyAndEventFields()
    {
        var key = new TextHolder();
        key.SetText("key-1");
        var builder = new AmplitudeEventBuilder(new StaticInfo(), Microsoft.Extensions.Options.Options.Create(key));
        var record = new EventRecord("OpenTool");
        var json = JObject.FromObject(builder.CreatePayload(new[] { record }));

        Assert.Equal("key-1", (string)json["api_key"]);
        var e = json["events"][0];
        Assert.Equal("OpenTool", (string)e["event_type"]);
        Assert.Equal(record.Time(), (long)e["time"]);
        Assert.Equal("CyneRex", (string)e["user_properties"]["product_name"]);
        Assert.True(Guid.TryParse((string)e["insert_id"], out _));
    }

    [Fact]
    public void DailyLimitSendsOnlyWhatIsLeft()
    {
        var producer = Start(maxPerDay: 5, counter: 3);
        for (var i = 0; i < 4; i++)
            producer.SendMessage("Event" + i, null);

        Assert.True(Wait.For(() => Events.Length >= 2));
        producer.SendMessage("AfterLimit", null);
        Thread.Sleep(2500);
        Assert.Equal(new[] { "Event0", "Event1" }, Events.Select(e => e.Split(' ')[2]));
        Assert.Equal(5, host.Services.GetRequiredService<SharedCounterFile>().LoadCount());
    }

    [Fact]
    public void FailedPostsBackOffThenStopSending()
    {
        server.AmplitudeStatus = HttpStatusCode.InternalServerError;
        var producer = Start(maxErrors: 2, errorDelaySeconds: 3);

        producer.SendMessage("First", null);
        Assert.True(Wait.For(() => Events.Length == 1));
        var watch = Stopwatch.StartNew();
        producer.SendMessage("Second", null);
        Assert.True(Wait.For(() => Events.Length == 2));
        Assert.True(watch.Elapsed.TotalSeconds > 2, "the next post waits for the error delay");

        producer.SendMessage("Third", null);
        Thread.Sleep(4000);
        Assert.Equal(2, Events.Length);
    }

    public void Dispose()
    {
        host?.StopAsync().Wait();
        host?.Dispose();
        server.Dispose();
    }
}
