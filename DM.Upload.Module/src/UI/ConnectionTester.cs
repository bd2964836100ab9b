using System;
using System.Reflection;
using DM.API;
using DM.Upload.Module.Logic;
using DM.Upload.Module.Repositories;
using log4net;

namespace DM.Upload.Module.UI
{
    internal static class ConnectionTester
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly IServerFacadeFactory ServerFacadeFactory = new ServerFacadeFactory();

        public static VersionStatus Test(ServerConfiguration serverConfiguration)
        {
            // Zero retries so an unreachable server fails fast instead of stalling the test; the
            // configuration is a copy, so the caller's keeps its retries.
            serverConfiguration.RetryCount = 0;
            var factory = new RestClientFacadeFactory(serverConfiguration, UserAgents.ConnectionTest);
            IRestClientFacade client = null;

            try
            {
                client = factory.Create();
                return new VersionLookup().Lookup(ServerFacadeFactory.Build(client));
            }
            catch (Exception e)
            {
                Log.Debug("Error testing connection", e);
                return VersionStatus.Unknown;
            }
            finally
            {
                // Client is null if Create threw, so logout is skipped then.
                client?.Logout();
            }
        }
    }
}
