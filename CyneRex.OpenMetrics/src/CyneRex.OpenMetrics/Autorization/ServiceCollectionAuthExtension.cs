/*
 * Registers two DI setups: AddOAuth wires a named IdP token HTTP client with ErrorStatusHandler in
 * its pipeline, plus a singleton ITokenGenerator, and AddOtlpAuth attaches AuthHandler to another
 * named HTTP client.
 */
using System;
using Microsoft.Extensions.DependencyInjection;

namespace CyneRex.OpenMetrics.Autorization
{
    /// <summary>
    /// Авторизация для отправки метрик.
    /// </summary>
    public static class ServiceCollectionAuthExtension
    {
        /// <summary>
        /// Добавить авторизацию.
        /// </summary>
        /// <param name="services">Коллекция сервисов.</param>
        /// <param name="url">Авторизация Url.</param>
        /// <returns>Коллекция сервисов.</returns>
        public static IServiceCollection AddOAuth(
            this IServiceCollection services,
            string url)
        {
            services.AddSingleton<IUriResolver, EmptyUriProvider>();
            // AddHttpMessageHandler resolves the handler from the container for each handler
            // chain, so it must be registered, and as transient, before the client is built.
            services.AddTransient<ErrorStatusHandler>();

            IdPOptions options = new IdPOptions();
            // new Uri throws on a null, malformed or relative url, so a bad address fails at
            // registration time.
            options.SetUri(new Uri(url));

            services.AddIdPTokenGetter(
                options,
                builder => builder.AddHttpMessageHandler<ErrorStatusHandler>());

            services.AddMemoryCache();
            services.AddSingleton<ITokenGenerator, CachedTokenGenerator>();

            return services;
        }

        /// <summary>
        /// Добавить  Otlp выгрузку.
        /// </summary>
        /// <param name="services">Коллекция сервисов.</param>
        /// <returns>Коллекция сервисов.</returns>
        public static IServiceCollection AddOtlpAuth(
            this IServiceCollection services)
        {
            // AuthHandler is registered as transient because each named-client handler chain needs
            // its own instance.
            services
                .AddTransient<AuthHandler>()
                .AddHttpClient(StringResolver.ResolveString(1648623082))
                .AddHttpMessageHandler<AuthHandler>();

            return services;
        }
    }
}
