namespace DM.Upload.Module.Logic
{
    /// <summary>
    /// Describes status of version lookup.
    /// </summary>
    public enum VersionStatus
    {
        /// <summary>No error.</summary>
        Ok = 0,

        /// <summary>Server version is wrong if a different server version is set for module server.</summary>
        WrongVersion = 1,

        /// <summary>Server version is unknown if server's system info cannot be acquired.</summary>
        Unknown = 2
    }
}
