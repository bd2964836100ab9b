/*
 * Reads every key definition from the server with a single JSON GET on "key-defs" over the given
 * client. The typed list from the response is returned, and an unsuccessful response becomes a
 * ResourceException.
 */
using System.Collections.Generic;
using System.Reflection;
using DM.API.Model;
using log4net;
using RestSharp;

namespace DM.API.Resources
{
    public class KeyDefinitionResource : IKeyDefinitionResource
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly IRestClientFacade _client;

        public KeyDefinitionResource(IRestClientFacade client)
        {
            _client = client;
        }

        public IList<KeyDefinition> GetKeyDefinitions()
        {
            Log.Debug("Getting key definitions");
            var request = new RestRequest("key-defs", Method.GET) { RequestFormat = DataFormat.Json };
            var response = _client.Execute<List<KeyDefinition>>(request);
            // In RestSharp, IsSuccessful needs both a completed transport and a 2xx status. A 404
            // or a dropped connection therefore lands here, and the status code goes into the
            // message.
            if (!response.IsSuccessful)
            {
                throw new ResourceException("Could not get key definitions - received " + response.StatusCode + " from the server");
            }
            Log.DebugFormat("Got {0} key definitions", response.Data.Count);
            return response.Data;
        }
    }
}
