using System.Reflection;
using log4net;
using log4net.Config;

namespace DM.Upload.Module
{
    /// <summary>
    /// Sends the module's log events into the engine's log (through LnLogAppender), configured
    /// from the log4net.config embedded in this assembly when the assembly is first used.
    /// </summary>
    internal static class LogConfiguration
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Load()
        {
            var assembly = typeof(LogConfiguration).Assembly;
            using (var stream = assembly.GetManifestResourceStream("DM.Upload.Module.log4net.config"))
            {
                XmlConfigurator.Configure(LogManager.GetRepository(assembly), stream);
            }
        }
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// The compiler's marker for a module initializer, which .NET Framework does not declare.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
