/*
 * Hands out an IServerContext for a server configuration and shuts the pool down.
 */
namespace DM.Upload.Module.Logic
{
    using DM.API;

    internal interface IServerContextPool
    {
        IServerContext Get(ServerConfiguration serverConfiguration);

        void Shutdown();
    }
}
