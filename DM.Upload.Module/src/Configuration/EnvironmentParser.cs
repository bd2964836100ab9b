using log4net;
using System;
using System.Reflection;

namespace DM.Upload.Module.Configuration
{
    public class EnvironmentParser : IValueParser
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public string Parse(string variable)
        {
            Log.DebugFormat("Parsing environment variable [{0}]", variable);
            var result = Environment.GetEnvironmentVariable(variable);
            // An empty value counts as missing, so a variable set to "" fails configuration
            // instead of producing an empty setting.
            if (string.IsNullOrEmpty(result)) { throw new ConfigurationException($"Did not find value in environment for variable [{variable}]"); }
            return result;
        }
    }
}
