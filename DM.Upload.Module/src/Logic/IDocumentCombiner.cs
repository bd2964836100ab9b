/*
 * Declares how an existing document and a new one combine into one Document.
 */
namespace DM.Upload.Module.Logic
{
    using DM.API.Model;
    using DM.Upload.Module.Repositories.Model;

    internal interface IDocumentCombiner
    {
        Document Merge(Document existingDocument, Document newDocument);
    }
}
