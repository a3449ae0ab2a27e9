using System.Threading.Tasks;

namespace CyneRex.OpenMetrics.Autorization
{
    /// <summary>
    /// Генератор токенов.
    /// </summary>
    public interface ITokenGenerator
    {
        /// <summary>
        /// Получить токен.
        /// </summary>
        /// <returns>Токен.</returns>
        Task<string> GetToken();
    }
}
