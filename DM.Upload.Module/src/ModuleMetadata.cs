using QuaviLix.LaserNet;

namespace DM.Upload.Module
{
    /// <summary>
    /// Declared const so the values can be used as attribute arguments.
    /// </summary>
    public static class ModuleMetadata
    {
        public const string ModuleName = "DM Upload";
        public const JobModuleType ModuleType = JobModuleType.Process;
        public const string Guid = "97DCC459-A6B0-4F6C-A0C7-463BE520BE99";
    }
}
