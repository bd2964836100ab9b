using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using QuaviLix.LaserNet;
using log4net;

namespace DM.Upload.Module.Configuration
{
    internal static class DocumentSettingsSerialiser
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public static DocumentConfiguration Deserialise(Settings settings)
        {
            var keysValue = settings.GetString(Config.DocumentKeys.Key);

            var configuration = new DocumentConfiguration
            {
                Keys = keysValue.Length == 0 ? new List<string>() : keysValue.Split(',').ToList()
            };

            
            Log.DebugFormat("Deserialised configuration: {0}", configuration);
            return configuration;
        }

        public static void Serialise(DocumentConfiguration configuration, Settings settings)
        {
            Log.DebugFormat("Serialised configuration: {0}", configuration);
            // Keys are comma-joined, so a key containing a comma comes back as two keys on the
            // next Deserialise.
            settings.SetString(Config.DocumentKeys.Key, string.Join(",", configuration.Keys));
        }
    }
}
