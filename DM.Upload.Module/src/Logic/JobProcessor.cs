using DM.API.Model;
using DM.Upload.Module.Repositories;
using DM.Upload.Module.Repositories.Model;
using log4net;
using System.Reflection;

namespace DM.Upload.Module.Logic
{
    internal static class JobProcessor
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static void ProcessJob(IJob job, IDocumentBuilder documentBuilder, IDocumentCombiner documentCombiner, IServerFacade server)
        {
            Log.InfoFormat("Processing job: {0}", job);

            // build a document to be uploaded based on keys in the jobinfo
            var newDoc = documentBuilder.Build(job);
            
            // attempt to retrieve a pre-existing document from the server
            var existingDoc = GetExistingDocument(job, server, newDoc.LineItems != null);

            // if that document exists, update it with the values of the new document
            if (existingDoc != null)
            {
                newDoc = documentCombiner.Merge(existingDoc, newDoc);
            }

            // create / update the document on the server
            var returnedKey = server.CreateOrUpdateDocument(newDoc);

            // write the return values (Revision & ID) to the jobinfo
            job.AddJobInfo(JobInfo.DocumentID, returnedKey.Id.ToString());
            job.AddJobInfo(JobInfo.DocumentRevision, returnedKey.Revision.ToString());
        }

        private static Document GetExistingDocument(IJob job, IServerFacade server, bool populateLineItems)
        {
            // note: DocumentUpdate will be false when it is not set OR when it is set to false
            if (!"true".Equals(job.GetJobInfo(JobInfo.DocumentUpdate)))
            {
                if (job.HasJobInfo(JobInfo.DocumentID) && !string.IsNullOrEmpty(job.GetJobInfo(JobInfo.DocumentID)))
                {
                    throw new LogicException("DocumentUpdate is disabled, but a DocumentID has been specified");
                }

                Log.Debug("Creating new document");
                return null;
            }

            if (job.HasJobInfo(JobInfo.DocumentID) && !string.IsNullOrEmpty(job.GetJobInfo(JobInfo.DocumentID)))
            {
                // lookup by ID and revision
                var id = job.GetJobInfo(JobInfo.DocumentID);
                var revision = GetRevision(job);
                Log.DebugFormat("Getting document to update, using Doc ID [{0}] and revision [{1}]", id, revision);
                var document = server.GetDocument(long.Parse(id), revision, populateLineItems);
                if (document == null)
                {
                    throw new LogicException($"Could not find document to update with ID [{id}] and revision [{revision}]");
                }
                return document;
            }

            if (job.HasJobInfo(JobInfo.DocumentCUK))
            {
                // lookup by CUK
                var cuk = job.GetJobInfo(JobInfo.DocumentCUK);
                Log.DebugFormat("Getting document to update, using CUK [{0}]", cuk);
                return server.GetDocument(cuk, populateLineItems);
            }

            throw new LogicException("DocumentUpdate is enabled, but neither DocumentID nor DocumentCUK have values");
        }

        private static int? GetRevision(IJob job)
        {
            int revision;
            return !int.TryParse(job.GetJobInfo(JobInfo.DocumentRevision), out revision) ? (int?)null : revision;
        }
    }
}
