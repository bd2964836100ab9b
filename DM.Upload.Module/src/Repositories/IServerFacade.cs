/*
 * Declares server operations: reading document and key definitions, fetching a document by id with
 * an optional revision or by CUK, creating or updating a document (returning its key), and reading
 * system info.
 */
namespace DM.Upload.Module.Repositories
{
    using System.Collections.Generic;

    using DM.API.Model;
    using DM.Upload.Module.Repositories.Model;

    public interface IServerFacade
    {
        DocumentDefinition GetDocumentDef(string name);

        IList<KeyDefinition> GetKeyDefinitions();

        Document GetDocument(long id, int? revision, bool populateLineItems = false);

        Document GetDocument(string cuk, bool populateLineItems = false);

        DocumentKey CreateOrUpdateDocument(Document document);

        SystemInfo GetSystemInfo();
    }
}
