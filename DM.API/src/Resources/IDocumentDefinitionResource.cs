/*
 * Contract for reading one document definition from the server by its name.
 */
using DM.API.Model;

namespace DM.API.Resources
{
    public interface IDocumentDefinitionResource
    {
        DocumentDefinition GetDocumentDefinition(string name);
    }
}
