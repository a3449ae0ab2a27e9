namespace OpenMetrics.Metrics
{
    /// <summary>
    /// Статические данные метрик.
    /// </summary>
    public interface IMetricsStaticInfo
    {
        /// <summary>
        /// The only value here; AddMetricsStaticInfo supplies it as a container singleton.
        /// </summary>
        public string UserId { get; }
    }
}
