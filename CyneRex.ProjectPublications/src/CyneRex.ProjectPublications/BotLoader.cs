/*
 * Gives the process one shared object that holds a login and key, read once under the "AuthInfo"
 * name, and a SOAP bot-store client. Each public async method passes those stored credentials with
 * its own arguments to the matching client call and returns the service's answer. Callers reach it
 * only through Instance.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using CyneRex.ProjectPublications.BotStoreServiceReference;
using CyneRex.ProjectPublications.SmartSoapClients;

namespace CyneRex.ProjectPublications
{
    public class BotLoader
    {
        #region Constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        private BotLoader()
        {
            client = new SmartBotStoreSoapClient();
            
            // The credentials are read only here, so later changes to the stored values are not
            // seen by the existing instance.
            Global.UserAuthInfo.GetAuthInfoFromRegistry("AuthInfo", out login, out key);
        }

        /// <summary>
        /// An explicit static constructor makes the static field initializers run at the type's
        /// first use, not at a runtime-chosen earlier time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static BotLoader() { }

        #endregion

        #region Properties

        private string login;  // login
        
        private string key;  // key
        
        private SmartBotStoreSoapClient client;

        #endregion

        #region Instance

       
        /// <summary>
        /// Lazy's default thread-safe mode runs the constructor once even under concurrent first
        /// access; if the constructor throws, the exception is cached and rethrown on every later
        /// Instance access.
        /// </summary>
        private static readonly Lazy<BotLoader> instance = new Lazy<BotLoader>(() => new BotLoader());


        public static BotLoader Instance { [MethodImpl(MethodImplOptions.NoInlining)] get => instance.Value; }

        #endregion

        #region Methods

        /// <summary>
        /// Return a list of bots for the current user
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<BotInfo[]> GetBotsAsync()
        { return await client.GetBotListAsync(login, key); }

        /// <summary>
        /// Create bot with specified initial source. Returns the service result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<string> CreateBotAsync(string botName, string fileName , string comment)
        { return await client.CreateBotAsync(login , key , botName , fileName , comment); }

        /// <summary>
        /// Upload new version for specified bot. Returns uploaded result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<string> UploadBotContentAsync(int botId , string botContent, string comment)
        { return await client.UploadBotContentAsync(login , key , botId , botContent , comment); }

        #endregion
    }
}
