using System.Linq;
using DM.API.Model;
using DM.Upload.Module.Repositories;
using DM.Upload.Module.Repositories.Model;

namespace DM.Upload.Module.Logic
{
    internal class DocumentCombiner : IDocumentCombiner
    {
        private readonly IServerFacade _server;

        public DocumentCombiner(IServerFacade server)
        {
            _server = server;
        }

        /// <summary>
        /// Changes and returns existingDocument. The unique key and file always come from
        /// newDocument.
        /// </summary>
        public Document Merge(Document existingDocument, Document newDocument)
        {
            existingDocument.CustomerUniqueKey = newDocument.CustomerUniqueKey;
            existingDocument.DocumentFile = newDocument.DocumentFile;

            // Keys the new definition does not declare are removed before switching, and the new
            // document's keys are applied afterwards.
            if (existingDocument.DocumentDef != newDocument.DocumentDef)
            {
                RemoveUnboundKeys(existingDocument, newDocument.DocumentDef);
                existingDocument.DocumentDef = newDocument.DocumentDef;
            }

            // New keys add or overwrite. Keys missing from newDocument keep their existing values.
            foreach (var p in newDocument.Keys)
            {
                existingDocument.Keys[p.Key] = p.Value;
            }

            // Line items are merged by position; see LineItemCombiner.
            existingDocument.LineItems = LineItemCombiner.Merge(existingDocument.LineItems, newDocument.LineItems);
            return existingDocument;
        }

        /// <summary>
        /// Top-level keys survive only if they are SINGLE in the new definition, and line-item keys
        /// only if they are MULTIPLE. Null LineItems is treated as empty.
        /// </summary>
        private void RemoveUnboundKeys(Document existingDocument, string newDocumentDef)
        {
            var newDocumentDefinition = _server.GetDocumentDef(newDocumentDef);
            var singleKeyNames = newDocumentDefinition.KeyDefinitions
                        .Where(k => k.Cardinality == Cardinality.SINGLE)
                        .Select(k => k.Name);

            // ToList takes a snapshot so that removing entries does not alter the sequence being
            // enumerated.
            var defaultKeys = existingDocument.Keys.Keys.Except(singleKeyNames).ToList();
            foreach (var defaultKey in defaultKeys)
            {
                existingDocument.Keys.Remove(defaultKey);
            }

            var lineItemKeyNames = newDocumentDefinition.KeyDefinitions
                        .Where(k => k.Cardinality == Cardinality.MULTIPLE)
                        .Select(k => k.Name).ToList();

            foreach (var lineItem in existingDocument.LineItems ?? new System.Collections.Generic.List<System.Collections.Generic.IDictionary<string, object>>())
            {
                var defaultKeysToRemove = lineItem.Keys.Except<string>(lineItemKeyNames).ToList();
                foreach (var l in defaultKeysToRemove)
                {
                    lineItem.Remove(l);
                }
            }
        }
    }
}
