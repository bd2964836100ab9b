// Stand-in for the job engine's native half: how the engine makes jobs, job contexts and module
// configurations, and reads them back. The host stand-in and the tests reach it as internals.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("JobEngineHost")]
[assembly: InternalsVisibleTo("DMUploadModule.Tests")]

namespace NativeState
{
    using Job = QuaviLix.LaserNet.Job;
    using JobContext = QuaviLix.LaserNet.JobContext;
    using JobModuleConfiguration = QuaviLix.LaserNet.JobModuleConfiguration;
    using ConfigurationObject = QuaviLix.LaserNet.ConfigurationObject;
    using Settings = QuaviLix.LaserNet.Settings;

    internal static unsafe class NativeHost
    {
        internal static Job NewJob(string id, byte[] data)
        {
            return new Job(Module1.NewBlock<global::Job>(new JobState { Id = id, Data = data ?? new byte[0] }));
        }

        internal static JobState StateOf(Job job)
        {
            return Module1.State<JobState>(job.job);
        }

        internal static JobContext NewJobContext()
        {
            return new JobContext(Module1.NewBlock<global::JobContext>(new JobContextState()));
        }

        /// <summary>Each level of the configuration holds a block of its own on the same settings.</summary>
        internal static JobModuleConfiguration NewModuleConfiguration(IDictionary<string, string> values)
        {
            var state = new SettingsState();
            foreach (var value in values)
                state.Values[value.Key] = value.Value;
            var configuration = new JobModuleConfiguration();
            configuration.settings = Module1.NewBlock<global::Settings>(state);
            ((ConfigurationObject)configuration).configObject = Module1.NewBlock<global::ConfigurationObject>(state);
            configuration.configObject = Module1.NewBlock<global::JobModuleConfiguration>(state);
            return configuration;
        }

        internal static IDictionary<string, string> ValuesOf(Settings settings)
        {
            return Module1.State<SettingsState>(settings.settings).Values;
        }
    }
}
