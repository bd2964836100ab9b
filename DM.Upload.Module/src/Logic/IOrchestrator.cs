namespace DM.Upload.Module.Logic
{
    using QuaviLix.LaserNet;

    /// <summary>
    /// Uploads one job and commits or fails it in its job context.
    /// </summary>
    internal interface IOrchestrator
    {
        void Handle(JobModuleConfiguration configuration, Job lnJob);
    }
}
