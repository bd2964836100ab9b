using System.Collections.Generic;
using System;
using System.Linq;
using System.Reflection;
using DM.API;
using DM.Upload.Module.Repositories;
using DM.API.Model;
using DM.Upload.Module.Repositories.Model;
using log4net;

namespace DM.Upload.Module.UI
{
    internal class KeySuggestionProvider
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly IServerFacadeFactory ServerFacadeFactory = new ServerFacadeFactory();

        public delegate IList<string> GetSuggestionsDelegate(ServerConfiguration configuration);

        /// <summary>
        /// Single-entry cache keyed by the configuration's values; a configuration that differs in
        /// any of them triggers a fresh lookup.
        /// </summary>
        private KeyValuePair<ServerConfiguration, IList<KeyDefinition>> _keyDefinitionCache;
        private readonly object _keyDefinitionCacheLock = new object();

        /// <summary>
        /// Runs GetSuggestions on a thread-pool thread; the callback must call EndInvoke on the
        /// delegate to get the list and must marshal back to the UI thread.
        /// </summary>
        public void ProvideSuggestions(ServerConfiguration configuration, AsyncCallback callback, object callbackArg)
        {
            new GetSuggestionsDelegate(GetSuggestions).BeginInvoke(configuration, callback, callbackArg);
        }

        private IList<string> GetSuggestions(ServerConfiguration configuration)
        {
            // Read and replaced under a lock, so a call never sees one configuration with another's
            // keys; an empty list, as a failed lookup gives, is looked up again.
            lock (_keyDefinitionCacheLock)
            {
                if (_keyDefinitionCache.Key != configuration || _keyDefinitionCache.Value.Count == 0)
                {
                    _keyDefinitionCache = new KeyValuePair<ServerConfiguration, IList<KeyDefinition>>(configuration, LookupKeyDefinitions(configuration));      
                }

                return _keyDefinitionCache.Value.Select(key => key.Name).ToList();
            }
        }

        private static IList<KeyDefinition> LookupKeyDefinitions(ServerConfiguration serverConfiguration)
        {
            var factory = new RestClientFacadeFactory(serverConfiguration, UserAgents.KeySuggestions);
            IRestClientFacade client = null;

            try
            {
                client = factory.Create();
                return ServerFacadeFactory.Build(client).GetKeyDefinitions();
            }
            catch (Exception e)
            {
                Log.Debug("Could not load keys", e);
                return new List<KeyDefinition>();
            }
            finally
            {
                client?.Logout();
            }
        }
    }
}
