// Stand-in for the job engine's native half: the global structs that the wrapper points at.
// Each stands for an 8-byte block holding a GCHandle to the managed state that does the work
// (NativeState.cs); each wrapper object owns its own block.

internal struct Settings { }
internal struct ConfigurationObject { }
internal struct JobModuleConfiguration { }
internal struct JobInfoProfileConfiguration { }
internal struct JobEngineConfiguration { }
internal struct JobEngine { }
internal struct Job { }
internal struct JobContext { }
internal struct License { }
internal struct SettingsDocument { }
internal struct SettingsList { }
internal struct SettingsMap { }
/// <summary>The queue that QueuePopulate fills; nothing in this stand-in hands one over.</summary>
public struct ArchiveQueue { }

namespace Parsers
{
    internal struct NumberSettings { }
    internal struct NumberParser { }
    internal struct CurrencySettings { }
    internal struct CurrencyParser { }
}

namespace Target
{
    internal enum TargetReason
    {
        Default = 0
    }
}
