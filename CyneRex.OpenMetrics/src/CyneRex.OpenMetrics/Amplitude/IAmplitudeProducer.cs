using System.Collections.Generic;

namespace CyneRex.OpenMetrics.Amplitude
{
    /// <summary>
    /// Отправка сообщений в Amplitude.
    /// </summary>
    public interface IAmplitudeProducer
    {
        /// <summary>
        /// Отправить метрику.
        /// </summary>
        /// <param name="eventType">Тип события.</param>
        /// <param name="eventProperties">Свойства.</param>
        public void SendMessage(string eventType, IReadOnlyDictionary<string, object> eventProperties);
    }
}
