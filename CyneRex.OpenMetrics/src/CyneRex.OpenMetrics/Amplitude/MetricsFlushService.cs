/*
 * Periodically drains the metric event queue, trims it to a per-day quota shared with other
 * processes through SharedCounterFile, and posts what remains. A timer fires OnTimer, which lets
 * only one TickAsync run at a time. Each tick refreshes the day state when the UTC date changes,
 * filters the events, builds the payload and posts it. Failures switch the timer to the back-off
 * interval, and after maxErrors consecutive failures the queue is disabled and the timer halted.
 */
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

    private readonly EventQueue eventQueue;
    private readonly ApiClient apiClient;
    private readonly AmplitudeEventBuilder eventBuilder;
    private readonly ILogger<MetricsFlushService> logger;
    private readonly int maxErrors;
    private readonly TimeSpan successDelay;
    private readonly TimeSpan errorDelay;
    private readonly int maxPerDay;
    //Состояние
    private readonly SharedCounterFile stateStore;

    // Динамическое состояние
    private Timer? timer;
    /// <summary>
    /// Counts back-to-back failed posts; it decides when the timer interval switches and when the
    /// service stops itself.
    /// </summary>
    private int consecutiveErrors = 0;
    /// <summary>
    /// Holds the count of limited events already sent today, as stored in the shared file; limited
    /// events stop once it reaches maxPerDay.
    /// </summary>
    private int remainingToday;
    private DateTime lastUtcDate = DateTime.MinValue;    // Дата последней записи remainingToday

    /// <summary>
    /// 1 while a tick is in progress and 0 otherwise, switched atomically so timer callbacks never
    /// post concurrently.
    /// </summary>
    private int tickRunning = 0;


    private List<string> _unlimitedMetrics = new();

    public MetricsFlushService(EventQueue eventQueue, ApiClient apiClient, AmplitudeEventBuilder eventBuilder,
        ILogger<MetricsFlushService> logger, IOptions<BatchSettings> options, SharedCounterFile stateStore)
    {
        this.eventQueue = eventQueue;
        this.apiClient = apiClient;
        this.eventBuilder = eventBuilder;
        this.logger = logger;
        this.stateStore = stateStore;
        var settings = options.Value;
        maxErrors = settings.GetMaxErrors();
        maxPerDay = settings.GetMaxPerDay();
        successDelay = TimeSpan.FromSeconds(settings.GetFlushIntervalSeconds());
        errorDelay = TimeSpan.FromSeconds(settings.GetBackoffSeconds());
        eventQueue.Enable();
    }

    /* ---------- IHostedService ---------- */
    public Task StartAsync(CancellationToken cancellationToken)
    {
        // A due time of zero runs the first tick at once, then every successDelay.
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
        // A callback that arrives while a tick is still running is dropped, not queued.
        if (Interlocked.CompareExchange(ref tickRunning, 1, 0) == 1) return;
        _ = TickAsync();
    }

    private async Task TickAsync()
    {
        try
        {
            if (eventQueue.IsEmpty()) return;
            // Events are dequeued before filtering, so those dropped by the daily limit or lost in
            // a failed post are not put back.
            var allMetrics = eventQueue.DequeueAll().ToArray();
            if (!allMetrics.Any()) return;

            ResetDayCounters();                       // ①
            var filtered = FilterByDailyLimit(allMetrics);   // ②
            if (!filtered.Any()) return;
            var jsonData = eventBuilder.CreatePayload(filtered);
            if (!jsonData.Events.Any())
                return;

            try
            {
                await apiClient.PostEventsAsync(jsonData, default);

                // The normal interval is restored only when recovering from errors, so a steady
                // run does not reset the timer on every tick; likewise the back-off interval is
                // set only on the first failure.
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
                    eventQueue.Disable();
                    logger.LogError(ex, "Amplitude service stopped after {max} consecutive errors", maxErrors);
                    // This only halts further callbacks; the finally below still clears
                    // tickRunning.
                    await StopAsync(CancellationToken.None);
                }
            }
        }
        finally
        {
            Interlocked.Exchange(ref tickRunning, 0);
        }
    }
    /* ---------- Работа с суточным лимитом ---------- */

    private void ResetDayCounters()
    {
        var todayUtcDate = DateTime.UtcNow.Date;
        // lastUtcDate starts at DateTime.MinValue, so the first tick always loads the count. After
        // that the count is reloaded once per UTC day, after a file written on an earlier day has
        // been zeroed.
        if (lastUtcDate != todayUtcDate)
        {
            lastUtcDate = todayUtcDate;
            stateStore.ResetIfStale();
            remainingToday = stateStore.LoadCount();
        }
    }
    private IEnumerable<ISessionState> FilterByDailyLimit(IEnumerable<ISessionState> metrics)
    {
        // Events whose type is listed in _unlimitedMetrics bypass the quota. The query is lazy and
        // is only evaluated when the payload is built.
        var unlimited = metrics.Where(w => _unlimitedMetrics.Contains(w.EventType()));
        if (remainingToday >= maxPerDay)
            return unlimited;
        try
        {
            // The shared count is reread because other processes may have sent events since the
            // last tick. A failed read yields int.MaxValue, which blocks all limited events.
            remainingToday = stateStore.LoadCount();
            if (remainingToday >= maxPerDay)
                return unlimited;
            // Example: with maxPerDay 100 and 95 already sent, 5 of 10 limited events pass, 100 is
            // saved and the limit error is logged.
            var limited = metrics.Where(w => !_unlimitedMetrics.Contains(w.EventType())).Take(maxPerDay - remainingToday).ToArray();
            if (limited.Length > 0)
            {
                remainingToday += limited.Length;
                stateStore.SaveCount(remainingToday);
                if (remainingToday >= maxPerDay)
                    logger.LogError("Exceeded the daily limit if sending metrics {maxPerDay}", maxPerDay);
                return unlimited.Concat(limited);
            }
        }
        catch (Exception exc) { logger.LogError(exc.Message); }
        // Reached when no limited event fits or the shared file fails, so only unlimited events
        // are sent.
        return unlimited;
    }





    public void Dispose() => timer?.Dispose();
}
