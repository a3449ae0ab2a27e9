/// <summary>
/// Mutable holder for batching limits, with defaults of 10 errors, 60 per day, a 10-second flush
/// interval and a 30-second backoff. The setters take any int, zero or negative included, without
/// checks.
/// </summary>
internal sealed class BatchSettings
{

    private int _maxErrors = 10;
    private int _maxPerDay = 60; 
    private int _flushIntervalSec = 10;
    private int _backoffSec = 30;

    /// <summary>
    /// Дефолтное значение - 10
    /// </summary>
    public int GetMaxErrors() => this._maxErrors;

    public void SetMaxErrors(int maxErrors) => this._maxErrors = maxErrors;


    public int GetMaxPerDay() => this._maxPerDay;

    public void SetMaxPerDay(int maxPerDay) => this._maxPerDay = maxPerDay;

    public int GetFlushIntervalSeconds() => this._flushIntervalSec;

    public void SetFlushIntervalSeconds(int flushIntervalSec) => this._flushIntervalSec = flushIntervalSec;

    public int GetBackoffSeconds() => this._backoffSec;

    public void SetBackoffSeconds(int backoffSec) => this._backoffSec = backoffSec;

}
