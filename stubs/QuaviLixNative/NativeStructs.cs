// Stand-in for the job engine's native half: the global structs that the wrapper points at.
// Each is an 8-byte block holding a GCHandle to the managed state that does the work
// (NativeState.cs); each wrapper object owns its own block.
using System;

internal struct Settings { private IntPtr state; }
internal struct ConfigurationObject { private IntPtr state; }
internal struct JobModuleConfiguration { private IntPtr state; }
internal struct JobInfoProfileConfiguration { private IntPtr state; }
internal struct JobEngineConfiguration { private IntPtr state; }
internal struct JobEngine { private IntPtr state; }
internal struct Job { private IntPtr state; }
internal struct JobContext { private IntPtr state; }
internal struct License { private IntPtr state; }
internal struct SettingsDocument { private IntPtr state; }
internal struct SettingsList { private IntPtr state; }
internal struct SettingsMap { private IntPtr state; }
internal struct NativeBlock8F { private IntPtr state; }
internal struct NativeBlock8H { private IntPtr state; }
internal struct NativeBlock8I { private IntPtr state; }
internal struct NativeBlock8J { private IntPtr state; }
internal struct NativeBlock8K { private IntPtr state; }

namespace Parsers
{
    internal struct NumberSettings { private IntPtr state; }
    internal struct NumberParser { private IntPtr state; }
    internal struct CurrencySettings { private IntPtr state; }
    internal struct CurrencyParser { private IntPtr state; }
}

namespace NativeStd
{
    /// <summary>An archive queue entry; nothing in this stand-in fills one.</summary>
    public struct NativeBlock40Item01 { private IntPtr state; }
}

namespace Target
{
    internal enum TargetReason
    {
        Default = 0
    }
}
