using System.Net;
using System.Reflection;
using DM.API.Model;
using log4net;
using RestSharp;

namespace DM.API.Resources
{
    public class DocumentDefinitionResource : IDocumentDefinitionResource
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly IRestClientFacade _client;

        public DocumentDefinitionResource(IRestClientFacade client)
        {
            _client = client;
        }

        public DocumentDefinition GetDocumentDefinition(string name)
        {
            Log.DebugFormat("Getting document definition [{0}]", name);
            var request = new RestRequest("document-defs/{name}", Method.GET) {RequestFormat = DataFormat.Json};
            request.AddUrlSegment("name", name);
            var response = _client.Execute<DocumentDefinition>(request);
            var definition = response.StatusCode == HttpStatusCode.NotFound ? null : response.Data;
            Log.DebugFormat("Got document definition: {0}", definition);
            return definition;
        }
    }
}
