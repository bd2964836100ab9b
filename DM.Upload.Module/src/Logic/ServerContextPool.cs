/*
 * Hands out one server context per server configuration and keeps each for reuse until Shutdown. A
 * context owns a REST client pool using the upload user agent, plus a document definition cache.
 * Every job context manager built from that context shares both. Get and Shutdown lock the same
 * dictionary, so creation and teardown do not interleave.
 */
using System.Collections.Generic;
using System.Reflection;
using DM.API;
using DM.API.Model;
using DM.Upload.Module.Configuration;
using DM.Upload.Module.Repositories;
using QuaviLix.LaserNet;
using log4net;

namespace DM.Upload.Module.Logic
{
    /// <summary>
    /// One server context per server configuration, as the job's substitutions left it.
    /// </summary>
    internal class ServerContextPool : IServerContextPool
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Keys compare with ServerConfiguration's own equality. Two configurations share a context
        /// only when the dictionary finds them equal.
        /// </summary>
        private readonly IDictionary<ServerConfiguration, IServerContext> _contexts = new Dictionary<ServerConfiguration, IServerContext>();

        public IServerContext Get(ServerConfiguration serverConfiguration)
        {
            // Holding the lock across lookup and insert means two callers with the same
            // configuration at once get the same context, not two pools.
            lock (_contexts)
            {
                IServerContext context;
                if (!_contexts.TryGetValue(serverConfiguration, out context))
                {
                    Log.DebugFormat("Creating server context for: {0}", serverConfiguration);
                    // The dictionary keeps the configuration as given, while the context is built
                    // from its reified form from ConfigurationContextualisation.
                    context = new ServerContext(ConfigurationContextualisation.Reify(serverConfiguration));
                    _contexts[serverConfiguration] = context;
                }
                return context;
            }
        }

        public void Shutdown()
        {
            lock (_contexts)
            {
                foreach (var context in _contexts.Values)
                {
                    context.Shutdown();
                }
                // After clearing, a later Get builds fresh contexts instead of returning ones that
                // are already shut down.
                _contexts.Clear();
            }
        }
    }

    internal class ServerContext : IServerContext
    {
        private readonly IRestClientPool _restClientPool;
        private readonly Cache<string, DocumentDefinition> _documentDefinitionCache = new Cache<string, DocumentDefinition>();

        public ServerContext(ServerConfiguration configuration)
        {
            // The pool lives as long as the context, and Shutdown is the only place it is shut
            // down.
            _restClientPool = new RestClientPool(new RestClientFacadeFactory(configuration, UserAgents.Upload));
        }

        /// <summary>
        /// Each call makes a new manager, but all of them share this context's client pool and
        /// definition cache.
        /// </summary>
        public JobContextManager Build(JobContext jobs, DocumentConfiguration documentConfiguration)
        {
            return new JobContextManager(jobs, _restClientPool, _documentDefinitionCache, documentConfiguration);
        }

        public void Shutdown()
        {
            _restClientPool.Shutdown();
        }
    }
}
