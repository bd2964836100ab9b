// Stand-in for the job engine's native half: the Module1 functions that the wrapper calls.
// Blocks come from unmanaged memory; each holds a GCHandle to its state (NativeState.cs), and
// releasing a block frees only its own handle, never state that another block still uses.
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using NativeState;
using QuaviLix.LaserNet;

internal static unsafe class Module1
{
    internal static void* @new(ulong size)
    {
        var block = (byte*)Marshal.AllocHGlobal((IntPtr)(long)size);
        for (ulong i = 0; i < size; i++)
            block[i] = 0;
        return block;
    }

    internal static void delete(void* block, ulong size)
    {
        Marshal.FreeHGlobal((IntPtr)block);
    }

    internal static T* NewBlock<T>(object state) where T : unmanaged
    {
        return (T*)Attach(@new(8), state);
    }

    private static void* Attach(void* block, object state)
    {
        *(IntPtr*)block = GCHandle.ToIntPtr(GCHandle.Alloc(state));
        return block;
    }

    internal static T State<T>(void* block) where T : class
    {
        var handle = block == null ? IntPtr.Zero : *(IntPtr*)block;
        return handle == IntPtr.Zero ? null : (T)GCHandle.FromIntPtr(handle).Target;
    }

    /// <summary>Frees the block's handle; the caller frees the block itself.</summary>
    internal static void ReleaseBlock(void* block)
    {
        var handle = (IntPtr*)block;
        if (*handle != IntPtr.Zero)
            GCHandle.FromIntPtr(*handle).Free();
        *handle = IntPtr.Zero;
    }

    /// <summary>Frees the block's handle and the block, where there is one.</summary>
    internal static void Release(void* block)
    {
        if (block == null)
            return;
        ReleaseBlock(block);
        delete(block, 8);
    }

    internal static void bdo(License* native) { ReleaseBlock(native); }
    internal static void SettingsDocumentDestroy(global::SettingsDocument* native) { ReleaseBlock(native); }
    internal static void SettingsListDestroy(global::SettingsList* native) { ReleaseBlock(native); }
    internal static void SettingsMapDestroy(global::SettingsMap* native) { ReleaseBlock(native); }
    internal static void JobDestroy(global::Job* native) { ReleaseBlock(native); }
    internal static void JobContextDestroy(global::JobContext* native) { ReleaseBlock(native); }

    internal static Parsers.NumberParser* NumberParserConstruct(Parsers.NumberParser* memory) { return (Parsers.NumberParser*)Attach(memory, new object()); }
    internal static Parsers.CurrencyParser* CurrencyParserConstruct(Parsers.CurrencyParser* memory) { return (Parsers.CurrencyParser*)Attach(memory, new object()); }

    internal static bool JobModuleConfigurationIsActive(global::JobModuleConfiguration* config) { return State<SettingsState>(config).Active; }
    internal static bool JobModuleConfigurationIsSchedulingEnabled(global::JobModuleConfiguration* config) { return State<SettingsState>(config).SchedulingEnabled; }

    // Job
    private static JobState J(global::Job* job) { return State<JobState>(job); }
    internal static string JobGetJobInfo(global::Job* job, string name, int index) { return JobState.Text(J(job).Get(name, index)); }
    internal static byte[] JobGetJobInfoData(global::Job* job, string name, int index) { return JobState.Bytes(J(job).Get(name, index)); }
    internal static int JobGetJobInfoCount(global::Job* job, string name) { return J(job).Infos.TryGetValue(name, out var values) ? values.Count : 0; }
    internal static bool JobHasJobInfo(global::Job* job, string name) { return J(job).Infos.ContainsKey(name); }
    internal static void JobAddJobInfo(global::Job* job, string name, object value, bool replace, int flags) { J(job).Add(name, value, replace, flags); }
    internal static void JobDeleteJobInfo(global::Job* job, string name, int index) { J(job).Delete(name, index); }
    internal static byte[] JobGetJobData(global::Job* job) { return J(job).Data; }
    internal static string JobGetJobID(global::Job* job) { return J(job).Id; }
    internal static string JobSubstituteJobInfosText(global::Job* job, string text) { return J(job).Substitute(text); }

    /// <summary>The job infos as name=value lines, then the job data in Base64 when asked for.</summary>
    internal static byte[] JobSave(global::Job* job, bool withJobData)
    {
        var state = J(job);
        var text = new StringBuilder();
        foreach (var info in state.Infos)
            foreach (var value in info.Value)
                text.Append(info.Key).Append('=').Append(JobState.Text(value)).Append('\n');
        if (withJobData)
            text.Append(Convert.ToBase64String(state.Data)).Append('\n');
        return Encoding.UTF8.GetBytes(text.ToString());
    }

    // JobContext
    private static JobContextState C(global::JobContext* context) { return State<JobContextState>(context); }
    internal static int JobContextGetCount(global::JobContext* context) { return C(context).Jobs.Count; }
    internal static bool JobContextIsEmpty(global::JobContext* context) { return C(context).Jobs.Count == 0; }
    internal static bool JobContextGetCombiningAddJobInfosFromFirstJob(global::JobContext* context) { return C(context).CombiningAddJobInfosFromFirstJob; }
    internal static void JobContextSetCombiningAddJobInfosFromFirstJob(global::JobContext* context, bool value) { C(context).CombiningAddJobInfosFromFirstJob = value; }
    internal static int JobContextGetCombiningAddJobInfosSettings(global::JobContext* context) { return C(context).CombiningAddJobInfosSettings; }
    internal static void JobContextSetCombiningAddJobInfosSettings(global::JobContext* context, int value) { C(context).CombiningAddJobInfosSettings = value; }
    internal static void JobContextClear(global::JobContext* context) { C(context).Jobs.Clear(); }
    internal static void JobContextClearTargetList(global::JobContext* context) { C(context).Targets.Clear(); }
    internal static bool JobContextGetRunOnStandardJobData(global::JobContext* context) { return C(context).RunOnStandardJobData; }
    internal static void JobContextSetRunOnStandardJobData(global::JobContext* context, bool value) { C(context).RunOnStandardJobData = value; }
    internal static bool JobContextGetResultInStandardJobData(global::JobContext* context) { return C(context).ResultInStandardJobData; }
    internal static void JobContextSetResultInStandardJobData(global::JobContext* context, bool value) { C(context).ResultInStandardJobData = value; }
    internal static bool JobContextGetResultReplace(global::JobContext* context) { return C(context).ResultReplace; }
    internal static void JobContextSetResultReplace(global::JobContext* context, bool value) { C(context).ResultReplace = value; }

    internal static void JobContextAddJob(global::JobContext* context, global::Job* job, bool atStart)
    {
        C(context).Jobs.Insert(atStart ? 0 : C(context).Jobs.Count, J(job));
    }

    internal static bool JobContextPassJob(global::JobContext* context, global::JobModuleConfiguration* config, global::Job* job, Target.TargetReason reason)
    {
        var state = J(job);
        state.Outcome = "passed";
        C(context).Targets.Add(state);
        return true;
    }

    internal static void JobContextCommitJob(global::JobContext* context, global::JobModuleConfiguration* config, global::Job* job)
    {
        var state = J(job);
        state.Outcome = "committed";
        state.Reason = null;
    }

    internal static void JobContextFailJob(global::JobContext* context, global::JobModuleConfiguration* config, global::Job* job, string reason)
    {
        var state = J(job);
        state.Outcome = "failed";
        state.Reason = reason;
    }

    /// <summary>Each call hands out a new block of its own for the job at that place.</summary>
    internal static global::Job* JobContextGetJob(global::JobContext* context, int index)
    {
        return NewBlock<global::Job>(C(context).Jobs[index]);
    }

    // Settings: a key/value store; "encrypted" strings are kept as plain ones.
    private static SettingsState S(global::Settings* settings) { return State<SettingsState>(settings); }

    internal static string SettingsGetString(global::Settings* settings, string key, string defaultValue)
    {
        return S(settings).Values.TryGetValue(key, out var value) ? value : defaultValue;
    }

    internal static void SettingsSetString(global::Settings* settings, string key, string value)
    {
        S(settings).Values[key] = value ?? "";
    }

    internal static int SettingsGetInt32(global::Settings* settings, string key, int defaultValue)
    {
        return int.TryParse(SettingsGetString(settings, key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : defaultValue;
    }

    internal static void SettingsSetInt32(global::Settings* settings, string key, int value)
    {
        SettingsSetString(settings, key, value.ToString(CultureInfo.InvariantCulture));
    }

    internal static bool SettingsGetBool(global::Settings* settings, string key)
    {
        var value = SettingsGetString(settings, key, "");
        return new[] { "true", "1" }.Contains(value.ToLowerInvariant());
    }

    internal static void SettingsSetBool(global::Settings* settings, string key, bool value)
    {
        SettingsSetString(settings, key, value ? "true" : "false");
    }

    internal static void LogEvent(JobModule.EventType eventType, string text)
    {
        EngineLog.Add(eventType, text);
    }
}
