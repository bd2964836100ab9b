using System;
using System.Reflection;
using DM.API;
using DM.Upload.Module.Configuration;
using DM.Upload.Module.Repositories;
using DM.API.Model;
using DM.Upload.Module.Repositories.Model;
using QuaviLix.LaserNet;
using log4net;

namespace DM.Upload.Module.Logic
{
    /// <summary>
    /// Runs one job against one server and holds a borrowed REST client for the duration.
    /// </summary>
    internal class JobContextManager : IOrchestrator
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ServerFacadeFactory ServerFacadeFactory = new ServerFacadeFactory();

        private readonly JobContext _jobContext;
        private readonly IRestClientPool _restClientPool;
        private readonly Cache<string, DocumentDefinition> _documentDefinitionCache;
        private readonly DocumentConfiguration _documentConfiguration;

        public JobContextManager(JobContext jobContext, IRestClientPool restClientPool, 
            Cache<string, DocumentDefinition> documentDefinitionCache, DocumentConfiguration documentConfiguration)
        {
            _jobContext = jobContext;
            _restClientPool = restClientPool;
            _documentDefinitionCache = documentDefinitionCache;
            _documentConfiguration = documentConfiguration;
        }

        public void Handle(JobModuleConfiguration configuration, Job lnJob)
        {
            var restClient = _restClientPool.Borrow();
            try
            {
                // A new facade per job. It shares the server context's definition cache, so
                // definitions outlive a single job.
                var server = ServerFacadeFactory.Build(restClient, _documentDefinitionCache);
                JobProcessor.ProcessJob(new LnJob(lnJob), new DocumentBuilder(server, _documentConfiguration), new DocumentCombiner(server), server);
                Log.Info("Commiting job");
                // The commit is inside the try, so a failing commit also leads to FailJob.
                _jobContext.CommitJob(configuration, lnJob);
            }
            catch (Exception e)
            {
                // Every exception, including a LogicException from bad job infos, fails the job
                // with its full text instead of propagating.
                Log.Debug("Failing job", e);
                _jobContext.FailJob(configuration, lnJob, e.ToString());
            }
            finally
            {
                // Returned to the pool whether the job committed or failed.
                _restClientPool.Release(restClient);
            }
        }
    }
}
