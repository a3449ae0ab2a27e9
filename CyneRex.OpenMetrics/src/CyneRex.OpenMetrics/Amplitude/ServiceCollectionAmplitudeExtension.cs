/*
 * Registers the metrics pipeline in a dependency injection container: a shared event queue and
 * counter file, a producer, a typed HTTP client with a fixed base address, an event builder
 * configured with a resolved key, and a hosted flush service with batch limits.
 */
using CyneRex.OpenMetrics.Autorization;

using Microsoft.Extensions.DependencyInjection;

using System;

using CyneRex.OpenMetrics.Amplitude;

namespace CyneRex.OpenMetrics.Amplitude
{
    public static class ServiceCollectionAmplitudeExtension
    {
        public static IServiceCollection UseAmplitudeMetricsServices(this IServiceCollection services) 
        {
            // Both values are resolved once, at registration, so they stay fixed for the
            // container's lifetime.
            var baseAddress = new Uri(StringResolver.ResolveString(1648622733));
            var apiKey = StringResolver.ResolveString(1648622752);

            services.AddSingleton<EventQueue>();
            services.AddSingleton<SharedCounterFile>();
            services.AddSingleton<IAmplitudeProducer, AmplitudeProducer>();
            services.AddHttpClient<ApiClient>().ConfigureHttpClient(client => client.BaseAddress = baseAddress);

            services.AddSingleton<AmplitudeEventBuilder>().Configure((TextHolder opt) => opt.SetText(apiKey));
            services.AddHostedService<MetricsFlushService>().Configure((BatchSettings opt) =>
            {
                opt.SetMaxErrors(30);
                opt.SetMaxPerDay(120);
                opt.SetBackoffSeconds(30);
            });

            return services;
        }
    }
}
