using System;

namespace DM.Upload.Module.Logic
{
    /// <summary>
    /// Separates failures in the Logic namespace from ConfigurationException.
    /// </summary>
    public class LogicException : Exception
    {
        public LogicException(string message)
            : base(message)
        {

        }
    }
}
