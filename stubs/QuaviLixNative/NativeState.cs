// Stand-in for the job engine's native half: the state behind the native blocks, doing the real
// work in memory (job infos, job contexts and outcomes, settings, the engine's log).
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using QuaviLix.LaserNet;

namespace NativeState
{
    internal sealed class JobState
    {
        internal string Id = Guid.NewGuid().ToString();
        internal byte[] Data = new byte[0];
        internal readonly Dictionary<string, List<object>> Infos = new Dictionary<string, List<object>>();
        /// <summary>null while open, else "committed", "failed" or "passed".</summary>
        internal string Outcome;
        internal string Reason;

        internal void Add(string name, object value, bool replace, int flags)
        {
            List<object> values;
            if (!Infos.TryGetValue(name, out values))
                Infos[name] = values = new List<object>();
            if (replace)
                values.Clear();
            values.Add(value);
            // Flag 4 asks for the value to be written to the engine's log.
            if ((flags & 4) != 0)
                EngineLog.Add(JobModule.EventType.JobInfo, name + "=" + Text(value));
        }

        internal object Get(string name, int index)
        {
            List<object> values;
            return Infos.TryGetValue(name, out values) && index >= 0 && index < values.Count ? values[index] : null;
        }

        internal void Delete(string name, int index)
        {
            List<object> values;
            if (!Infos.TryGetValue(name, out values))
                return;
            if (index < 0)
                Infos.Remove(name);
            else if (index < values.Count)
                values.RemoveAt(index);
        }

        /// <summary>Replaces #Name# with the first value of job info Name; unknown names stay.</summary>
        internal string Substitute(string text)
        {
            if (text == null)
                return null;
            return Regex.Replace(text, "#([^#]+)#", m => Infos.ContainsKey(m.Groups[1].Value) ? Text(Get(m.Groups[1].Value, 0)) : m.Value);
        }

        internal static string Text(object value)
        {
            var bytes = value as byte[];
            return bytes != null ? Encoding.UTF8.GetString(bytes) : (string)value ?? "";
        }

        internal static byte[] Bytes(object value)
        {
            var text = value as string;
            return text != null ? Encoding.UTF8.GetBytes(text) : (byte[])value ?? new byte[0];
        }
    }

    internal sealed class JobContextState
    {
        internal readonly List<JobState> Jobs = new List<JobState>();
        internal readonly List<JobState> Targets = new List<JobState>();
        internal bool CombiningAddJobInfosFromFirstJob;
        internal int CombiningAddJobInfosSettings;
        internal bool RunOnStandardJobData;
        internal bool ResultInStandardJobData;
        internal bool ResultReplace;
    }

    internal sealed class SettingsState
    {
        internal readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        internal bool Active = true;
        internal bool SchedulingEnabled;
    }

    /// <summary>The engine's log: each line with its event type.</summary>
    internal static class EngineLog
    {
        internal static readonly List<KeyValuePair<JobModule.EventType, string>> Lines = new List<KeyValuePair<JobModule.EventType, string>>();

        internal static void Add(JobModule.EventType type, string text)
        {
            lock (Lines)
                Lines.Add(new KeyValuePair<JobModule.EventType, string>(type, text));
        }
    }
}
