namespace DM.Upload.Module.Configuration
{
    internal class Configurable
    {
        internal Configurable(string text, string key)
        {
            Text = text;
            Key = key;
        }

        internal string Text { get; }
        internal string Key  { get; }
    }

    /// <summary>
    /// Named settings used by the module; Key is the name stored in the settings and Text is the
    /// human-readable label.
    /// </summary>
    internal static class Config
    {
        internal static readonly Configurable BaseUrl           = new Configurable("Base URL",     "baseUrl");
        internal static readonly Configurable Username          = new Configurable("Username",     "username");
        internal static readonly Configurable Password          = new Configurable("Password",     "password");
        internal static readonly Configurable RetryDelay        = new Configurable("Retry Delay",   "retryDelayMs");
        internal static readonly Configurable RetryCount        = new Configurable("Retry Count",   "retryCount");
        internal static readonly Configurable UseProxy          = new Configurable("Use Proxy",     "useProxy");
        internal static readonly Configurable ProxyHost         = new Configurable("Proxy Host",    "proxyHost");
        internal static readonly Configurable ProxyPort         = new Configurable("Proxy Port",    "proxyPort");
        /// <summary>
        /// Stored as one comma-joined string; DocumentSettingsSerialiser splits and joins it.
        /// </summary>
        internal static readonly Configurable DocumentKeys      = new Configurable("Keys",          "keys");
    }
}
