// Stand-in for the BotStore SOAP service that CyneRex.ProjectPublications publishes bots to, not the real service:
// the same contract (BotStoreSoap) over WCF BasicHttp on 127.0.0.1, bots and their versions kept in memory,
// an unknown login or key refused with a fault.
//   BotStore.exe <port> <login>:<key> [<login>:<key> ...]
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using CyneRex.ProjectPublications.BotStoreServiceReference;

namespace Stubs
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public sealed class BotStore : BotStoreSoap
    {
        private readonly Dictionary<string, string> accounts;
        private readonly List<(string Login, BotInfo Bot, List<string> Versions)> bots = new List<(string, BotInfo, List<string>)>();

        public BotStore(Dictionary<string, string> accounts) => this.accounts = accounts;

        public static ServiceHost Start(int port, Dictionary<string, string> accounts)
        {
            var host = new ServiceHost(new BotStore(accounts), new Uri($"http://127.0.0.1:{port}/BotStore"));
            host.AddServiceEndpoint(typeof(BotStoreSoap), new BasicHttpBinding(), "");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            var accounts = args.Skip(1).Select(a => a.Split(':')).ToDictionary(a => a[0], a => a[1]);
            Start(int.Parse(args[0]), accounts);
            Console.WriteLine($"BotStore stand-in on http://127.0.0.1:{args[0]}/BotStore for {string.Join(", ", accounts.Keys)}");
            Thread.Sleep(Timeout.Infinite);
        }

        private void Check(string login, string key, string call)
        {
            Console.WriteLine($"{call} by {login}");
            if (login == null || !accounts.TryGetValue(login, out var known) || known != key)
                throw new FaultException("Unknown login or key");
        }

        public BotInfo[] GetBotList(string login, string key)
        {
            Check(login, key, nameof(GetBotList));
            return bots.Where(b => b.Login == login).Select(b => b.Bot).ToArray();
        }

        public string CreateBot(string login, string key, string botName, string fileName, string comment)
        {
            Check(login, key, nameof(CreateBot));
            var bot = new BotInfo { Id = bots.Count + 1, Name = botName, FileName = fileName, Comment = comment, Version = 1 };
            bots.Add((login, bot, new List<string> { string.Empty }));
            return bot.Id.ToString();
        }

        public string UploadBotContent(string login, string key, int botId, string botContent, string comment)
        {
            Check(login, key, nameof(UploadBotContent));
            var entry = bots.FirstOrDefault(b => b.Login == login && b.Bot.Id == botId);
            if (entry.Bot == null)
                throw new FaultException("No bot " + botId);
            entry.Versions.Add(botContent);
            entry.Bot.Version = entry.Versions.Count;
            entry.Bot.Comment = comment;
            return entry.Bot.Version.ToString();
        }
    }
}
