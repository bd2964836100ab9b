/*
 * Builds the module's view of one server over a single REST client, combining DM.API's resources
 * for document definitions, documents, key definitions and system info. Definition lookups go
 * through a cache that can be shared across facades. Reads can fetch line items in a second call.
 * Writes take the file out of the document to send as an upload part, then create or update
 * depending on whether the document has an id.
 */
namespace DM.Upload.Module.Repositories
{
    using System.Collections.Generic;

    using DM.API;
    using DM.API.Model;
    using DM.API.Resources;

    public class ServerFacadeFactory : IServerFacadeFactory
    {
        public IServerFacade Build(IRestClientFacade restClient, Cache<string, DocumentDefinition> documentDefinitionCache = null)
        {
            // With no cache passed, the facade gets a private one, so definitions are reused only
            // within that facade.
            return new ServerFacade(restClient, documentDefinitionCache ?? new Cache<string, DocumentDefinition>());
        }
    }

    /// <summary>
    /// The server as the module sees it, over DM.API's resources on one client.
    /// </summary>
    internal class ServerFacade : IServerFacade
    {
        private readonly IDocumentDefinitionResource _documentDefinitions;
        private readonly IDocumentResource _documents;
        private readonly IKeyDefinitionResource _keyDefinitions;
        private readonly ISystemInfoResource _systemInfo;
        private readonly Cache<string, DocumentDefinition> _documentDefinitionCache;

        public ServerFacade(IRestClientFacade restClient, Cache<string, DocumentDefinition> documentDefinitionCache)
        {
            _documentDefinitions = new DocumentDefinitionResource(restClient);
            _documents = new DocumentResource(restClient);
            _keyDefinitions = new KeyDefinitionResource(restClient);
            _systemInfo = new SystemInfoResource(restClient);
            _documentDefinitionCache = documentDefinitionCache;
        }

        public DocumentDefinition GetDocumentDef(string name)
        {
            // Passes the name and the resource's fetch method to the cache as the way to load it.
            return _documentDefinitionCache.Get(name, _documentDefinitions.GetDocumentDefinition);
        }

        public IList<KeyDefinition> GetKeyDefinitions()
        {
            return _keyDefinitions.GetKeyDefinitions();
        }

        public Document GetDocument(long id, int? revision, bool populateLineItems = false)
        {
            // The revision may be null, and it is handed straight to the document resource.
            return WithLineItems(_documents.GetDocument(id, revision), populateLineItems);
        }

        public Document GetDocument(string cuk, bool populateLineItems = false)
        {
            return WithLineItems(_documents.GetDocument(cuk), populateLineItems);
        }

        private Document WithLineItems(Document document, bool populateLineItems)
        {
            // A null document is returned unchanged. Populating makes a second request keyed by
            // the document's id and revision, so Properties must be set.
            if (document != null && populateLineItems)
            {
                document.LineItems = _documents.GetLineItems(document.Properties.Id, document.Properties.Revision);
            }
            return document;
        }

        /// <summary>
        /// A document with an id is stored as a new revision of it, one without is created. Its
        /// file travels as the upload's file part, not inside the document's JSON.
        /// </summary>
        public DocumentKey CreateOrUpdateDocument(Document document)
        {
            // Without a file there are no optionals, and null goes to the resource.
            var optionals = document.DocumentFile.HasValue ? new DocumentOptionals { File = document.DocumentFile.Value } : null;
            // Clearing the property keeps the bytes out of the JSON. The caller's document no
            // longer holds its file after this call.
            document.DocumentFile = null;
            // A missing Properties or an Id of 0 means a new document. For example, Id 42 sends an
            // update of document 42, and Id 0 creates one.
            return document.Properties != null && document.Properties.Id != 0
                ? _documents.Update(document, optionals)
                : _documents.Create(document, optionals);
        }

        public SystemInfo GetSystemInfo()
        {
            return _systemInfo.Get();
        }
    }
}
