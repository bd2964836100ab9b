namespace DM.Upload.Module.Logic
{
    using System.Linq;
    using System.Reflection;

    using DM.API;
    using DM.API.Exception;
    using DM.Upload.Module.Repositories;

    /// <summary>
    /// Describes version lookup component.
    /// </summary>
    public interface IVersionLookup
    {
        /// <summary>
        /// Lookups if server version is supported.
        /// </summary>
        /// <param name="serverFacade">
        /// The serverFacade.
        /// </param>
        /// <returns>
        /// The <see cref="VersionStatus"/>.
        /// </returns>
        /// <exception cref="InvalidServerVersionException">Thrown if server system info cannot be read.</exception>
        VersionStatus Lookup(IServerFacade serverFacade);
    }
}
