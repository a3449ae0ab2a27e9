internal sealed class BatchSettings
{

    private int _queueLimit = 10;
    private int _batchSizeLimit = 60; 
    private int _periodSec = 10;
    private int _backoffSec = 30;

    /// <summary>
    /// Дефолтное значение - 10
    /// </summary>
    public int GetMaxRetries() => this._queueLimit;

    public void SetMaxRetries(int queueLimit) => this._queueLimit = queueLimit;


    public int GetTimeoutSeconds() => this._batchSizeLimit;

    public void SetTimeoutSeconds(int batchSizeLimit) => this._batchSizeLimit = batchSizeLimit;

    public int GetRetryDelaySeconds() => this._periodSec;

    public void SetRetryDelaySeconds(int periodSec) => this._periodSec = periodSec;

    public int GetFlushIntervalSeconds() => this._backoffSec;

    public void SetFlushIntervalSeconds(int backoffSec) => this._backoffSec = backoffSec;

}
