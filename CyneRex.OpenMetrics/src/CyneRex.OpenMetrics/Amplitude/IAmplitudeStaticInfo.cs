namespace CyneRex.OpenMetrics.Amplitude
{
    /// <summary>
    /// Статическая информация о продукте.
    /// </summary>
    public interface IAmplitudeStaticInfo
    {
        /// <summary>
        /// Gets ид пользователя.
        /// </summary>
        public string UserId { get; }

        /// <summary>
        /// Gets ProductId.
        /// </summary>
        public string ProductId { get; }

        /// <summary>
        /// Gets имя продукта.
        /// </summary>
        public string ProductName { get; }

        /// <summary>
        /// Gets локализация продукта.
        /// </summary>
        public string ProductLocale { get; }

        /// <summary>
        /// Gets версия.
        /// </summary>
        public string AppVersion { get; }

        /// <summary>
        /// Gets платформа.
        /// </summary>
        public string Platform { get; }

        /// <summary>
        /// Gets имя операционной системы.
        /// </summary>
        public string OsName { get; }

        /// <summary>
        /// Gets версия операционной системы.
        /// </summary>
        public string OsVersion { get; }

        /// <summary>
        /// Gets язык.
        /// </summary>
        public string Language { get; }
    }
}
