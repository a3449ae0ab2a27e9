using System;
using Microsoft.Extensions.DependencyInjection;
using OpenMetrics.Meters;
using OpenTelemetry.Exporter;
using OpenTelemetry.Metrics;

namespace CyneRex.OpenMetrics.Otlp
{
    /// <summary>
    /// Методы расширения
    /// для добавления отправки сообщений.
    /// </summary>
    public static class ServiceCollectionOtlpExtension
    {
        /// <summary>
        /// Метод расширения для добавления agent в DI контейнер.
        /// </summary>
        /// <param name="services">Коллекция сервисов в DI контейнере.</param>
        /// <param name="url">Адрес эндпоинта, на который отправляются метрики.</param>
        /// <param name="configure">Конфигуратор эндпоинтов.</param>
        /// <returns>Настроенная коллекция сервисов в DI контейнере.</returns>
        public static IServiceCollection AddOtlpMetrics(this IServiceCollection services, string url, Action<MeterProviderBuilder> configure)
        {
            services.AddOpenTelemetry().WithMetrics(
                (builder) =>
                {
                    // The exporter and both diagnostics meter sets are added before configure
                    // runs, so the caller's builder code sees them already present.
                    builder.AddOtlpExporter(DoExport)
                    .AddDiagnosticsHardwareInfoMetrics()
                    .AddDiagnosticsSoftwareMetrics();
                    // configure is not null-checked; passing null throws when the metrics builder
                    // is set up.
                    configure(builder);
                });
            return services;

            void DoExport(OtlpExporterOptions option, MetricReaderOptions option1)
            {
                option.Protocol = OtlpExportProtocol.HttpProtobuf;
                // The url is parsed only when exporter options are built, so a malformed value
                // fails then, not in AddOtlpMetrics.
                option.Endpoint = new Uri(url);
            }
        }
    }
}
