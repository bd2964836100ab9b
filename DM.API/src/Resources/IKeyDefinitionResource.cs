/*
 * Contract for reading the list of key definitions the server holds.
 */
using System.Collections.Generic;
using DM.API.Model;

namespace DM.API.Resources
{
    public interface IKeyDefinitionResource
    {
        IList<KeyDefinition> GetKeyDefinitions();
    }
}
