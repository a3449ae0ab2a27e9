using Microsoft.Extensions.DependencyInjection;
using OpenMetrics.Metrics;

namespace CyneRex.OpenMetrics.Metrics
{
    /// <summary>
    /// Статические метаданные для метрик.
    /// </summary>
    public static class ServiceCollectionExtension
    {
        /// <summary>
        /// Добавить метаданные.
        /// </summary>
        /// <param name="services">Коллекция сервисов.</param>
        /// <returns>Коллекция сервисов.</returns>
        public static IServiceCollection AddMetricsStaticInfo(this IServiceCollection services)
        {
            // Singleton, so one MetricsStaticInfo instance and its UserId serve every consumer for
            // the container's lifetime.
            return services.AddSingleton<IMetricsStaticInfo, MetricsStaticInfo>();
        }
    }
}
