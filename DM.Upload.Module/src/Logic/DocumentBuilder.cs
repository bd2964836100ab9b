using DM.API;
using DM.API.Model;
using DM.Upload.Module.Configuration;
using DM.Upload.Module.Repositories;
using DM.Upload.Module.Repositories.Model;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DM.Upload.Module.Logic
{
    /// <summary>
    /// Turns a job's job infos into a document for its document definition. Single-valued keys
    /// become document keys, multi-valued ones become line items, and the job data becomes the
    /// attached file.
    /// </summary>
    internal class DocumentBuilder : IDocumentBuilder
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly IServerFacade _server;
        private readonly DocumentConfiguration _configuration;

        public DocumentBuilder(IServerFacade server, DocumentConfiguration configuration)
        {
            _server = server;
            _configuration = configuration;
        }

        public Document Build(IJob job)
        {
            var documentDefinition = GetDocumentDefinition(job);
            // Key definitions by name; ToDictionary throws if the definition lists one name twice.
            var keyDefinitions = documentDefinition.KeyDefinitions.ToDictionary(p => p.Name, p => p);
            var document = new Document
            {
                DocumentDef = documentDefinition.Name,
                Keys = GetKeys(job, keyDefinitions),
                LineItems = GetLineItems(job, keyDefinitions),
                CustomerUniqueKey = GetCustomerUniqueKey(job),
                DocumentFile = GetDocumentFile(job)
            };

            Log.DebugFormat("Built document: {0}", document);
            return document;
        }

        private Dictionary<string, object> GetKeys(IJob job, IDictionary<string, KeyDefinition> keyDefinitions) 
        {
            return LookupRelevantKeys(job, keyDefinitions, Cardinality.SINGLE)
                .Select(key => ExtractKey(job, key))
                .ToDictionary(t => t.Item1, t => t.Item2);
        }

        private IList<IDictionary<string, object>> GetLineItems(IJob job, IDictionary<string, KeyDefinition> keyDefinitions)
        {
            var lineItemKeys = LookupRelevantKeys(job, keyDefinitions, Cardinality.MULTIPLE).ToList();
            // The line count is the longest multi-valued key, e.g. counts 3 and 1 give 3 lines.
            // DefaultIfEmpty keeps Max from throwing when there are no such keys, so there are no
            // lines.
            var maxLines = lineItemKeys.Select(key => job.GetJobInfoCount(key.Name)).DefaultIfEmpty(0).Max();
            var dateFormat = GetDateFormat(job);

            var lineItems = new List<IDictionary<string, object>>();
            for (int i = 0; i < maxLines; i++)
            {
                var lineItem = new Dictionary<string, object>();
                foreach (var key in lineItemKeys)
                {
                    if (i < job.GetJobInfoCount(key.Name))
                    {
                        lineItem[key.Name] = key.GetTypedValue(job.GetJobInfo(key.Name, index: i), dateFormat);
                    }
                }
                lineItems.Add(lineItem);
            }
            return lineItems;
        }

        private static string GetDateFormat(IJob job)
        {
            // The default format when the job sets none; keys and line items both read dates with
            // it.
            return !job.HasJobInfo(JobInfo.DocumentDateFormat) ? "yyyy-MM-dd" : job.GetJobInfo(JobInfo.DocumentDateFormat);
        }

        private static string GetCustomerUniqueKey(IJob job)
        {
            // Null when unset, so the document carries no customer unique key.
            return !job.HasJobInfo(JobInfo.DocumentCUK) ? null : job.GetJobInfo(JobInfo.DocumentCUK);
        }

        // Search from the configuration of the keys relevant to this job
        private IEnumerable<KeyDefinition> LookupRelevantKeys(IJob job, 
            IDictionary<string, KeyDefinition> keyDefinitions, Cardinality cardinality)
        {
            // Keeps the configuration's order. A name the job lacks or the definition does not
            // know is skipped without error. If the configuration lists a name twice, ToDictionary
            // in GetKeys throws.
            return _configuration
                        .Keys
                        .Where(key => job.HasJobInfo(key))
                        .Where(key => keyDefinitions.Keys.Contains(key))
                        .Where(key => keyDefinitions[key].Cardinality == cardinality)
                        .Select(key => keyDefinitions[key]);
        }

        private DocumentDefinition GetDocumentDefinition(IJob job)
        {
            var documentDefinitionName = job.GetJobInfo(JobInfo.DocumentDefinition);
            if (!job.HasJobInfo(JobInfo.DocumentDefinition) || string.IsNullOrEmpty(documentDefinitionName)) 
            {
                throw new LogicException("Could not upload document - JobInfo 'DocumentDefinition' not specified");
            }

            // Checked before the server lookup, so a label sent in place of a name fails with a
            // clear message.
            if (!SystemName.ContainsValidCharacters(documentDefinitionName))
            {
                throw new LogicException("Could not upload document - DocumentDefinition name '"
                    + documentDefinitionName
                    + "' is not valid as it contains characters not allowed in a *name* (maybe the *label* has been set by mistake)");
            }

            // The lookup goes through the definition cache; an unknown name comes back as null and
            // fails the job.
            return _server.GetDocumentDef(documentDefinitionName) ?? 
                throw new LogicException($"Could not upload document - Unknown DocumentDefinition '{documentDefinitionName}'");
        }
        
        private static (string, object) ExtractKey(IJob job, KeyDefinition keyDef)
        {
            var value = job.GetJobInfo(keyDef.Name);
            var dateFormat = GetDateFormat(job);
            return (keyDef.Name, keyDef.GetTypedValue(value, dateFormat));
        }

        private static DocumentFile? GetDocumentFile(IJob job)
        {
            // Attaching is the default. Only a DocumentAttach value other than true, in any case,
            // leaves the file out.
            var documentAttach = !job.HasJobInfo(JobInfo.DocumentAttach) || 
                     "true".Equals(job.GetJobInfo(JobInfo.DocumentAttach), StringComparison.InvariantCultureIgnoreCase) ;
            if (!documentAttach)
            {
                return null;
            }

            var data = job.GetJobData();

            var filename = job.GetJobInfo(JobInfo.FileName);
            if (string.IsNullOrWhiteSpace(filename))
            {
                Log.Error("DocumentAttach set to true, but FileName does not have a value");
                throw new LogicException("Could not upload document - JobInfo 'FileName' not specified");
            }

            // see https://stackoverflow.com/questions/43573302/why-doesnt-system-io-file-getextension-behave-as-documented-for-filenames-withou
            filename = filename.Trim();
            // A dot must be followed by something. 'scan.pdf' passes, 'scan' and 'scan.' fail, and
            // '.pdf' passes with extension 'pdf'.
            if (!filename.Contains('.') || filename.EndsWith("."))
            {
                Log.Error("DocumentAttach set to true, but FileName does not contain a valid extension");
                throw new LogicException($"Could not upload document - JobInfo 'FileName' does not contain a valid extension (value is '{filename}')");
            }

            // The text after the last dot, without the dot: 'a.b.tiff' gives 'tiff'.
            var extension = filename.Substring(filename.LastIndexOf('.') + 1);

            return new DocumentFile
            {
                Data = data,
                Extension = extension,
            };
        }
    }
}
