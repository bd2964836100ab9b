using System.Reflection;
using DM.API;
using DM.Upload.Module.UI;
using QuaviLix.LaserNet;
using log4net;

namespace DM.Upload.Module.Configuration
{
    internal static class ServerSettingsSerialiser
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        internal const int DefaultRetryDelayMs = 500;
        internal const int DefaultRetryCount = 5;

        public static ServerConfiguration Deserialise(Settings settings)
        {
            var configuration = new ServerConfiguration
            {
                BaseUrl = settings.GetString(Config.BaseUrl.Key),
                Username = settings.GetString(Config.Username.Key),
                Password = settings.GetStringEncrypted(Config.Password.Key),
                RetryDelayMs = settings.GetInt32(Config.RetryDelay.Key, DefaultRetryDelayMs),
                RetryCount = settings.GetInt32(Config.RetryCount.Key, DefaultRetryCount),
                UseProxy = settings.GetBool(Config.UseProxy.Key),
                ProxyHost = settings.GetString(Config.ProxyHost.Key),
                ProxyPort = settings.GetString(Config.ProxyPort.Key, null).ToNullableInt()
            };

            Log.DebugFormat("Deserialised configuration: {0}", configuration);
            return configuration;
        }

        public static void Serialise(ServerConfiguration configuration, Settings settings)
        {
            Log.DebugFormat("Serialised configuration: {0}", configuration);
            settings.SetString(Config.BaseUrl.Key, configuration.BaseUrl);
            settings.SetString(Config.Username.Key, configuration.Username);
            settings.SetStringEncrypted(Config.Password.Key, configuration.Password);
            settings.SetInt32(Config.RetryDelay.Key, configuration.RetryDelayMs);
            settings.SetInt32(Config.RetryCount.Key, configuration.RetryCount);
            settings.SetBool(Config.UseProxy.Key, configuration.UseProxy);
            settings.SetString(Config.ProxyHost.Key, configuration.ProxyHost);
            settings.SetString(Config.ProxyPort.Key, configuration.ProxyPort?.ToString());
        }
    }
}
