/*
 * Models a stored document: its definition name, key values, line items, customer unique key,
 * server id and revision, and an optional file. The file travels apart from the JSON. ToString
 * prints counts and the file extension, never values or bytes.
 */
using System.Collections.Generic;

namespace DM.API.Model
{
    public class Document
    {
        public string DocumentDef { get; set; }
        /// <summary>
        /// Keys starts as an empty dictionary, so callers can add values at once. LineItems starts
        /// null until someone fills it.
        /// </summary>
        public Dictionary<string, object> Keys { get; set; } = new Dictionary<string, object>();
        public IList<IDictionary<string, object>> LineItems { get; set; }
        public string CustomerUniqueKey { get; set; }
        /// <summary>
        /// Sent as the upload's file part, not in the document's JSON.
        /// </summary>
        public DocumentFile? DocumentFile { get; set; }
        public DocumentProperties Properties { get; set; }

        public override string ToString()
        {
            // The ?. operators print an empty count when Keys or LineItems is null, instead of
            // throwing.
            return $"Document[DocumentDef: {DocumentDef}, CustomerUniqueKey: {CustomerUniqueKey}, Keys: {Keys?.Count}, LineItems: {LineItems?.Count}, Properties: {Properties}, File: {DocumentFile?.Extension}]";
        }
    }

    public class DocumentProperties
    {
        public long Id { get; set; }
        public int Revision { get; set; }

        public override string ToString()
        {
            return $"[Id: {Id}, Revision: {Revision}]";
        }
    }

    /// <summary>
    /// Being a struct, a file is held as DocumentFile? on Document, and HasValue tells whether one
    /// is attached.
    /// </summary>
    public struct DocumentFile
    {
        public byte[] Data { get; set; }
        public string Extension { get; set; }
    }
}
