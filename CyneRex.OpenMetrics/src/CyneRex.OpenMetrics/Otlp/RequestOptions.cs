/*
 * Holds optional OpenTelemetry export settings, two nullable numbers that start unset, together
 * with the export processor mode, which defaults to Batch.
 */
using OpenTelemetry;

class RequestOptions
{
    private uint? _batchExportScheduledDelayMilliseconds;

    private uint? _batchExportMaxQueueSize;

    private ExportProcessorType _exportProcessorType = ExportProcessorType.Batch;

    /// <summary>
    /// Min backoff is stored in _batchExportScheduledDelayMilliseconds and max backoff in
    /// _batchExportMaxQueueSize; each getter and setter pair uses only its own field.
    /// </summary>
    public uint? GetMinBackoffMs() => this._batchExportScheduledDelayMilliseconds;

    public void SetMinBackoffMs(uint? value) => this._batchExportScheduledDelayMilliseconds = value;

    public uint? GetMaxBackoffMs() => this._batchExportMaxQueueSize;

    public void SetMaxBackoffMs(uint? value) => this._batchExportMaxQueueSize = value;

    public ExportProcessorType GetMode() => this._exportProcessorType;

    public void SetMode(ExportProcessorType value) => this._exportProcessorType = value;
}
