using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CyneRex.OpenMetrics.Amplitude;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Http;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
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

/// <summary>The host's log lines, as its formatter renders them.</summary>
internal sealed class LogLines : ILoggerProvider, ILogger
{
    public readonly ConcurrentQueue<string> Lines = new ConcurrentQueue<string>();
    public ILogger CreateLogger(string categoryName) => this;
    public IDisposable BeginScope<TState>(TState state) => null;
    public bool IsEnabled(LogLevel logLevel) => true;
    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter) => Lines.Enqueue(formatter(state, exception));
    public void Dispose() { }
}

// The queue, the daily counter file and the flush service are shared, so these run one after another.
public sealed class AmplitudeTests : IDisposable
{
    private readonly MetricsServer server = new MetricsServer(Wait.FreePort());
    private IHost host;
    private readonly LogLines logs = new LogLines();

    private IAmplitudeProducer Start(int maxErrors = 30, int maxPerDay = 120, int errorDelaySeconds = 30, int counter = 0)
    {
        host = Host.CreateDefaultBuilder().ConfigureLogging(l => l.AddProvider(logs)).ConfigureServices(services =>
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
        Assert.Contains("Exceeded the daily limit if sending metrics 5", logs.Lines);
    }

    [Fact]
    public void CounterIsKeptWhenAnotherHolderKeepsItsLockTooLong()
    {
        var counter = new SharedCounterFile(NullLogger<MetricsFlushService>.Instance);
        var name = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CyneRex", "CyneRex.OpenMetrics.Redist", StringResolver.ResolveString(1648622696), "AmplitudeCounter.data").Replace(@"\", string.Empty);
        using var held = new ManualResetEventSlim();
        using var release = new ManualResetEventSlim();
        var holder = new Thread(() =>
        {
            using var mutex = new Mutex(false, name);
            mutex.WaitOne();
            held.Set();
            release.Wait();
            mutex.ReleaseMutex();
        });
        holder.Start();
        held.Wait();
        try
        {
            counter.SaveCount(7);
            Assert.Equal(7, counter.LoadCount());
        }
        finally
        {
            release.Set();
            holder.Join();
        }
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
        Assert.Contains("Amplitude service stopped after 2 consecutive errors", logs.Lines);
    }

    public void Dispose()
    {
        host?.StopAsync().Wait();
        host?.Dispose();
        server.Dispose();
    }
}
