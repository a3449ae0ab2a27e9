using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using OpenMetrics.Metrics;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

internal sealed class MetricsFlushService : IHostedService, IDisposable
{

    private readonly EventQueue notificationService;
    private readonly ApiClient amplitudeProducer;
    private readonly AmplitudeEventBuilder producerJsonTransformationService;
    private readonly ILogger<MetricsFlushService> logger;
    private readonly int maxErrors;
    private readonly TimeSpan successDelay;
    private readonly TimeSpan errorDelay;
    private readonly int maxPerDay;
    //Состояние
    private readonly SharedCounterFile stateStore;

    // Динамическое состояние
    private Timer? timer;
    private int consecutiveErrors = 0;
    private int remainingToday;
    private DateTime lastUtcDate = DateTime.MinValue;    // Дата последней записи remainingToday

    private int blockingInt = 0;


    private List<string> _blockedMetrics = new();

    public MetricsFlushService(EventQueue notificationService, ApiClient amplitudeProducer, AmplitudeEventBuilder producerJsonTransformationService,
        ILogger<MetricsFlushService> logger, IOptions<BatchSettings> options, SharedCounterFile stateStore)
    {
        this.notificationService = notificationService;
        this.amplitudeProducer = amplitudeProducer;
        this.producerJsonTransformationService = producerJsonTransformationService;
        this.logger = logger;
        this.stateStore = stateStore;
        var settings = options.Value;
        maxErrors = settings.GetMaxRetries();
        maxPerDay = settings.GetTimeoutSeconds();
        successDelay = TimeSpan.FromSeconds(settings.GetRetryDelaySeconds());
        errorDelay = TimeSpan.FromSeconds(settings.GetFlushIntervalSeconds());
        notificationService.Enable();
    }

    /* ---------- IHostedService ---------- */
    public Task StartAsync(CancellationToken cancellationToken)
    {
        timer = new Timer(OnTimer, null, TimeSpan.Zero, successDelay);
        logger.LogInformation("AmplitudeMetricReader started");
        return Task.CompletedTask;
    }
    public Task StopAsync(CancellationToken cancellationToken)
    {
        if (timer is not null) timer.Change(Timeout.Infinite, 0);
        return Task.CompletedTask;
    }

    private void OnTimer(object state)
    {
        if (Interlocked.CompareExchange(ref blockingInt, 1, 0) == 1) return;
        _ = TickAsync();
    }

    private async Task TickAsync()
    {
        try
        {
            if (notificationService.IsEmpty()) return;
            var allMetrics = notificationService.DequeueAll().ToArray();
            if (!allMetrics.Any()) return;

            ResetDayCounters();                       // ①
            var filtered = FilterByDailyLimit(allMetrics);   // ②
            if (!filtered.Any()) return;
            var jsonData = producerJsonTransformationService.CreatePayload(filtered);
            if (!jsonData.Events.Any())
                return;

            try
            {
                await amplitudeProducer.PostEventsAsync(jsonData, default);

                if (consecutiveErrors > 0)
                    timer?.Change(successDelay, successDelay);
                consecutiveErrors = 0;
            }
            catch (Exception ex)
            {
                if (consecutiveErrors == 0)
                    timer?.Change(errorDelay, errorDelay);

                consecutiveErrors++;
                if (consecutiveErrors >= maxErrors)
                {
                    notificationService.Disable();
                    logger.LogError(ex, "Amplitude service stopped after {max} consecutive errors");
                    await StopAsync(CancellationToken.None);
                }
            }
        }
        finally
        {
            Interlocked.Exchange(ref blockingInt, 0);
        }
    }
    /* ---------- Работа с суточным лимитом ---------- */

    private void ResetDayCounters()
    {
        var todayUtcDate = DateTime.UtcNow.Date;
        if (lastUtcDate != todayUtcDate)
        {
            lastUtcDate = todayUtcDate;
            stateStore.ResetIfStale();
            remainingToday = stateStore.LoadCount();
        }
    }
    private IEnumerable<ISessionState> FilterByDailyLimit(IEnumerable<ISessionState> metrics)
    {
        var unlimited = metrics.Where(w => _blockedMetrics.Contains(w.SessionId()));
        if (remainingToday >= maxPerDay)
            return unlimited;
        try
        {
            remainingToday = stateStore.LoadCount();
            if (remainingToday >= maxPerDay)
                return unlimited;
            var limited = metrics.Where(w => !_blockedMetrics.Contains(w.SessionId())).Take(maxPerDay - remainingToday).ToArray();
            if (limited.Length > 0)
            {
                remainingToday += limited.Length;
                stateStore.SaveCount(remainingToday);
                if (remainingToday >= maxPerDay)
                    logger.LogError("Exceeded the daily limit if sending metrics {maxPerDay}");
                return unlimited.Concat(limited);
            }
        }
        catch (Exception exc) { logger.LogError(exc.Message); }
        return unlimited;
    }





    public void Dispose() => timer?.Dispose();
}
