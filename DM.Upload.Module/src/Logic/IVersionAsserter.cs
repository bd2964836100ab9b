namespace DM.Upload.Module.Logic
{
    using DM.API.Exception;

    /// <summary>
    /// Describes version asserter component.
    /// </summary>
    public interface IVersionAsserter
    {
        /// <summary>
        /// If version assertion fails, throws exception with diagnostic information.
        /// </summary>
        /// <exception cref="NotSupportedServerVersionException">Thrown if server version is not in expected range.</exception>
        /// <exception cref="UnknownServerVersionException">Thrown if server version is not know. (for example when the local cache is not yet set)</exception>
        /// <exception cref="InvalidServerVersionException">Thrown if server system info cannot be read.</exception>
        void Assert();
    }
}
