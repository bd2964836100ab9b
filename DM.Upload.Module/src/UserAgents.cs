namespace DM.Upload.Module
{
    /// <summary>
    /// The user agent the module sends with each kind of call, so the server can tell them apart.
    /// </summary>
    internal static class UserAgents
    {
        internal const string Upload = ModuleMetadata.ModuleName + " (upload)";
        internal const string ConnectionTest = ModuleMetadata.ModuleName + " (connection test)";
        internal const string KeySuggestions = ModuleMetadata.ModuleName + " (key suggestions)";
    }
}
