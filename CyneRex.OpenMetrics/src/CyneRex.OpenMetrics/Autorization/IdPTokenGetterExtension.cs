using System;
using System.Net.Http;
using Microsoft.Extensions.DependencyInjection;

namespace CyneRex.OpenMetrics.Autorization
{
    /// <summary>
    /// Методы расширения для добавления получения IdP токена в DI контейнер.
    /// </summary>
    public static class IdPTokenGetterExtension
    {
        /// <summary>
        /// Метод расширения для добавления получения IdP токена в DI контейнер.
        /// </summary>
        /// <param name="services">Коллекция сервисов в DI контейнере.</param>
        /// <param name="options">Опции отправки и получения токена.</param>
        /// <param name="httpClientBuilderOptions">Опциональный конфигуратор <see cref="HttpClient"/>.</param>
        /// <returns>Коллекция сервисов с добавленным IdP провайдером.</returns>
        public static IServiceCollection AddIdPTokenGetter(this IServiceCollection services, IdPOptions options, Action<IHttpClientBuilder>? httpClientBuilderOptions = null)
        {
            // Both this registration and the factory call below resolve the same string id, so the
            // named client they use stays the one with this base address.
            IHttpClientBuilder builder = services.AddHttpClient(StringResolver.ResolveString(1648623101), httpClient => httpClient.BaseAddress = options.Uri);

            if (httpClientBuilderOptions is not null)
            {
                httpClientBuilderOptions(builder);
            }

            // Pooled handlers are recycled after the token lifetime from the options rather than
            // the factory default.
            builder.SetHandlerLifetime(options.TokenLifetime);

            // Scoped, so each scope gets its own IdPTokenGetter; IUriResolver must be registered,
            // or resolving this throws.
            services.AddScoped<ITokenProvider>(serviceProvider =>
            {
                HttpClient httpClient = serviceProvider.GetRequiredService<IHttpClientFactory>().CreateClient(StringResolver.ResolveString(1648623101));

                return new IdPTokenGetter(httpClient, serviceProvider.GetRequiredService<IUriResolver>());
            });

            return services;
        }
    }
}
