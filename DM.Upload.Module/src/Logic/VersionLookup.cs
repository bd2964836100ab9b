/*
 * Decides whether a server's version is one this module supports by reading its system info
 * through the server facade. Unreadable info and unparsable version text raise
 * InvalidServerVersionException. A parsed version yields Ok or WrongVersion depending on its major
 * number alone.
 */
namespace DM.Upload.Module.Logic
{
    using System.Reflection;

    using DM.API.Exception;
    using DM.API.Model;
    using DM.Upload.Module.Repositories;
    using log4net;

    /// <summary>
    /// Compares the server's version with the major versions this module supports.
    /// </summary>
    public class VersionLookup : IVersionLookup
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Only the major number is compared, so every 3.x server passes.
        /// </summary>
        private static readonly int[] SupportedMajorVersions = { 3 };

        public VersionStatus Lookup(IServerFacade serverFacade)
        {
            SystemInfo systemInfo;
            try
            {
                systemInfo = serverFacade.GetSystemInfo();
            }
            catch (System.Exception e)
            {
                throw new InvalidServerVersionException("Could not read the server's system info", e);
            }

            System.Version version;
            // System.Version needs two to four dot-separated parts. "3.2.1" parses with Major 3
            // and gives Ok, "4.0" gives WrongVersion, and a bare "3" does not parse and throws
            // here.
            if (systemInfo == null || !System.Version.TryParse(systemInfo.Version, out version))
            {
                throw new InvalidServerVersionException("The server's system info holds no valid version: " + systemInfo, null);
            }

            Log.DebugFormat("Server version is {0}", version);
            return System.Array.IndexOf(SupportedMajorVersions, version.Major) >= 0 ? VersionStatus.Ok : VersionStatus.WrongVersion;
        }
    }
}
