using System.Collections.Generic;

namespace DM.Upload.Module.Configuration
{
    internal class DocumentConfiguration
    {
        /// <summary>
        /// Starts empty, so ToString and Serialise work without Keys being assigned.
        /// </summary>
        public IList<string> Keys { get; set; } = new List<string>();

        public override string ToString()
        {
            return $"DocumentConfiguration[Keys: {string.Join(",", Keys)}]";
        }
    }
}
