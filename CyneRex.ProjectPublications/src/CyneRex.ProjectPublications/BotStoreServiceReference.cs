using System.Runtime.Serialization;
using System.ServiceModel;
using System.Threading.Tasks;

namespace CyneRex.ProjectPublications.BotStoreServiceReference
{
    [DataContract]
    public class BotInfo
    {
        [DataMember] public int Id { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string FileName { get; set; }
        [DataMember] public string Comment { get; set; }
        [DataMember] public int Version { get; set; }
    }

    /// <summary>
    /// SOAP-сервис BotStore.
    /// </summary>
    [ServiceContract(ConfigurationName = "BotStoreServiceReference.BotStoreSoap")]
    public interface BotStoreSoap
    {
        [OperationContract]
        BotInfo[] GetBotList(string login, string key);

        /// <summary>Создаёт бота (версия 1); результат - его id.</summary>
        [OperationContract]
        string CreateBot(string login, string key, string botName, string fileName, string comment);

        /// <summary>Сохраняет новую версию бота; результат - номер версии.</summary>
        [OperationContract]
        string UploadBotContent(string login, string key, int botId, string botContent, string comment);
    }

    /// <summary>
    /// Клиент BotStore; адрес - из конечной точки "BotStoreSoap" в конфигурации приложения.
    /// </summary>
    public class BotStoreSoapClient : ClientBase<BotStoreSoap>, BotStoreSoap
    {
        public BotStoreSoapClient() : base("BotStoreSoap")
        {
        }

        public BotInfo[] GetBotList(string login, string key) => Channel.GetBotList(login, key);

        public string CreateBot(string login, string key, string botName, string fileName, string comment) => Channel.CreateBot(login, key, botName, fileName, comment);

        public string UploadBotContent(string login, string key, int botId, string botContent, string comment) => Channel.UploadBotContent(login, key, botId, botContent, comment);
    }
}

namespace CyneRex.ProjectPublications.SmartSoapClients
{
    using CyneRex.ProjectPublications.BotStoreServiceReference;

    /// <summary>
    /// Асинхронная обёртка клиента BotStore.
    /// </summary>
    public class SmartBotStoreSoapClient
    {
        private readonly BotStoreSoapClient client = new BotStoreSoapClient();

        public Task<BotInfo[]> GetBotListAsync(string login, string key) => Task.Run(() => client.GetBotList(login, key));

        public Task<string> CreateBotAsync(string login, string key, string botName, string fileName, string comment) => Task.Run(() => client.CreateBot(login, key, botName, fileName, comment));

        public Task<string> UploadBotContentAsync(string login, string key, int botId, string botContent, string comment) => Task.Run(() => client.UploadBotContent(login, key, botId, botContent, comment));
    }
}
