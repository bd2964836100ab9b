/*
 * Declares building a JobContextManager from a job context and document configuration, plus
 * shutting the context down.
 */
namespace DM.Upload.Module.Logic
{
    using QuaviLix.LaserNet;

    using DM.Upload.Module.Configuration;

    internal interface IServerContext
    {
        JobContextManager Build(JobContext jobs, DocumentConfiguration documentConfiguration);

        void Shutdown();
    }
}
