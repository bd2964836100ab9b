/*
 * Contract for document calls: create or update with optional extras, and read by id with an
 * optional revision or by customer unique key. Line items are read separately.
 */
using System.Collections.Generic;
using DM.API.Model;

namespace DM.API.Resources
{
    public interface IDocumentResource
    {
        DocumentKey Create(Document document, DocumentOptionals optionals);

        DocumentKey Update(Document document, DocumentOptionals optionals);

        Document GetDocument(long id, int? revision);

        Document GetDocument(string cuk);

        IList<IDictionary<string, object>> GetLineItems(long id, int revision);
    }
}
