using DM.API.Model;
using DM.Upload.Module.Repositories.Model;

namespace DM.Upload.Module.Logic
{
    /// <summary>
    /// Builds the document to upload from one job's job infos and data.
    /// </summary>
    internal interface IDocumentBuilder
    {
        Document Build(IJob job);
    }
}
