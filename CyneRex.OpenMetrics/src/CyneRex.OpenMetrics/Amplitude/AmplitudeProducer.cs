/*
 * Builds an EventRecord from an event type and its optional parameters, then adds it to the
 * EventQueue given at construction, so the caller who supplied the queue receives it.
 */
using System.Collections.Generic;
using CyneRex.OpenMetrics.Amplitude;

internal sealed class AmplitudeProducer : IAmplitudeProducer
{
    private readonly EventQueue _queue;

    public AmplitudeProducer(EventQueue queue)
    {
        _queue = queue;
    }

    public void SendMessage(string eventType, IReadOnlyDictionary<string, object>? eventParams)
    {
        // Null or empty event types are dropped silently, and nothing is queued.
        if (string.IsNullOrEmpty(eventType))
            return;

        this._queue.Enqueue(this.GetMessage(eventType, eventParams));
    }

    private EventRecord GetMessage(string eventType, IReadOnlyDictionary<string, object>? eventParams)
    {
        var apiEvent = new EventRecord(eventType);
        apiEvent.SetProperties(eventParams);

        return apiEvent;
    }

}
