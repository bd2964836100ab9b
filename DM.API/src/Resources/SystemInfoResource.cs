using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using DM.API.Model;
using log4net;
using RestSharp;

namespace DM.API.Resources
{
    public class SystemInfoResource : ISystemInfoResource
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly IRestClientFacade _client;

        public SystemInfoResource(IRestClientFacade client)
        {
            _client = client;
        }

        public SystemInfo Get()
        {
            Log.Debug("Getting system info");
            var request = new RestRequest("system-info", Method.GET) { RequestFormat = DataFormat.Json };
            var response = _client.Execute<SystemInfo>(request);
            if (!response.IsSuccessful)
            {
                throw response.ErrorException ?? new ResourceException("Could not get system info - received " + response.StatusCode + " from the server");
            }
            Log.DebugFormat("Got system info: {0}", response.Data);
            return response.Data;
        }
    }
}
