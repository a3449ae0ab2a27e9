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
            var baseAddress = new Uri(StringResolver.ResolveString(1648622733));
            var path = StringResolver.ResolveString(1648622752);

            services.AddSingleton<EventQueue>();
            services.AddSingleton<SharedCounterFile>();
            services.AddSingleton<IAmplitudeProducer, AmplitudeProducer>();
            services.AddHttpClient<ApiClient>().ConfigureHttpClient(client => client.BaseAddress = baseAddress);

            services.AddSingleton<AmplitudeEventBuilder>().Configure((TextHolder opt) => opt.SetText(path));
            services.AddHostedService<MetricsFlushService>().Configure((BatchSettings opt) =>
            {
                opt.SetMaxRetries(30);
                opt.SetTimeoutSeconds(120);
                opt.SetFlushIntervalSeconds(30);
            });

            return services;
        }
    }
}
