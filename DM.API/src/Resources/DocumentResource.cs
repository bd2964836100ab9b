using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using DM.API.Model;
using log4net;
using RestSharp;
using SimpleJson;

namespace DM.API.Resources
{
    public class DocumentResource : IDocumentResource
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly IRestClientFacade _client;

        public DocumentResource(IRestClientFacade client)
        {
            _client = client;
        }

        public DocumentKey Create(Document document, DocumentOptionals optionals)
        {
            Log.DebugFormat("Creating {0} with optionals {1}", document, optionals);
            var request = new RestRequest("documents", Method.POST) {RequestFormat = DataFormat.Json};
            return Upload(request, document, optionals);
        }

        public DocumentKey Update(Document document, DocumentOptionals optionals)
        {
            Log.DebugFormat("Updating {0} with optionals {1}", document, optionals);
            var request = new RestRequest("documents/by-id/{id}", Method.PUT) {RequestFormat = DataFormat.Json};
            request.AddUrlSegment("id", document.Properties.Id);
            return Upload(request, document, optionals);
        }

        private DocumentKey Upload(IRestRequest request, Document document, DocumentOptionals optionals )
        {
            if (optionals == null)
            {
                // JSON...
                request.AddJsonBody(document);

            }
            else
            {
                // form-data...
                AddDocumentAndOptionals(request, document, optionals);
            }
            IRestResponse response;
            try
            {   
                response = _client.Execute(request);
            }
            catch (Exception e)
            {
                throw new ResourceException("Could not upload document", e);
            }
            if (response.IsSuccessful)
            {
                return ResponseUtil.ExtractDocumentKey(response);
            }
            if (response.StatusCode == (HttpStatusCode)472)
            {
                throw new ResourceException("Failed document upload due to duplicate CUK: " + document.CustomerUniqueKey);
            }
            if (response.StatusCode == (HttpStatusCode)471)
            {
                throw new ResourceException(string.Format("Failed document upload as it is out of date; ID: {0}, Revision: {1}", document.Properties.Id, document.Properties.Revision));
            }

            var error = string.Format("Upload failed. Error: [{0}], Status: [{1}], Content [{2}]", response.ErrorMessage, response.StatusCode, response.Content);
            Log.Error(error);
            throw new ResourceException(error);
        }

        private static void AddDocumentAndOptionals(IRestRequest request, Document document, DocumentOptionals optionals)
        {
            request.AddHeader("Content-Type", "multipart/vnd.efs.document.with.file.v2+form-data");
            request.AddParameter("document", SimpleJson.SimpleJson.SerializeObject(document), "application/vnd.efs.document.v1+json", ParameterType.RequestBody);
            optionals.Apply(request);
        }

        public Document GetDocument(long id, int? revision)
        {
            Log.DebugFormat("Getting document with id: {0} and optionally revision: {1}", id, revision);
            if (revision == null)
            {
                var request = new RestRequest("documents/by-id/{id}", Method.GET) {RequestFormat = DataFormat.Json};
                request.AddUrlSegment("id", id);
                return GetLatestDocument(request);
            }
            else
            {
                var request = new RestRequest("documents/by-id/{id}/{revision}", Method.GET) {RequestFormat = DataFormat.Json};
                request.AddUrlSegment("id", id);
                request.AddUrlSegment("revision", revision.Value);
                return GetDocument(request);
            }
        }

        private Document GetDocument(IRestRequest request)
        {
            var response = _client.Execute<Document>(request);
            var document = response.StatusCode == HttpStatusCode.NotFound ? null : response.Data;
            Log.DebugFormat("Got document: {0}", document);
            return document;
        }

        public Document GetDocument(string cuk)
        {
            Log.DebugFormat("Getting document with cuk: {0}", cuk);
            var request = new RestRequest("documents/by-cuk/{cuk}", Method.GET) { RequestFormat = DataFormat.Json };
            request.AddUrlSegment("cuk", cuk);
            return GetLatestDocument(request);
        }

        public IList<IDictionary<string, object>> GetLineItems(long id, int revision)
        {
            Log.DebugFormat("Getting document line items with id: {0} and revision: {1}", id, revision);
            var request = new RestRequest("documents/by-id/{id}/{revision}/line-items", Method.GET) { RequestFormat = DataFormat.Json };
            request.AddUrlSegment("id", id);
            request.AddUrlSegment("revision", revision);
            var response = _client.Execute<List<Dictionary<string, object>>>(request);
            if (response.StatusCode == HttpStatusCode.NotFound)
            {
                throw new ResourceException("Could not get line items as document with ID["+id+"] and Revision["+revision+"] does not exist");
            }
            var lineItem = response.Data?.Cast<IDictionary<string, object>>().ToList();
            Log.DebugFormat("Got line items: {0}", lineItem);
            return lineItem;
        }

        private Document GetLatestDocument(IRestRequest request)
        {
            request.AddQueryParameter("current", "true");
            var response = _client.Execute<List<Document>>(request);
            var document = response.StatusCode == HttpStatusCode.NotFound ? null : response.Data.First();
            Log.DebugFormat("Got document: {0}", document);
            return document;
        }
    }
}
