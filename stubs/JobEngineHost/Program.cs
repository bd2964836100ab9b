// Stand-in for the job engine: loads a module, feeds it jobs and shows its configuration pages,
// and does no more of the engine's part than that.
//   run <module.dll> <settings-file> <job-file>...
//   configure <module.dll> <settings-file>
// Settings are key=value lines. A job is name=value lines (a name given twice holds two values);
// a line @data=<file> names the file, relative to the job file, that holds the job's data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NativeState;
using QuaviLix.LaserNet;

namespace JobEngineHost
{
    using Job = QuaviLix.LaserNet.Job;
    using JobEngine = QuaviLix.LaserNet.JobEngine;
    using JobModuleConfiguration = QuaviLix.LaserNet.JobModuleConfiguration;

    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length >= 3 && args[0] == "run")
                return Run(Assembly.LoadFrom(args[1]), args[2], args.Skip(3));
            if (args.Length == 3 && args[0] == "configure")
                return Configure(Assembly.LoadFrom(args[1]), args[2]);
            Console.Error.WriteLine("usage: JobEngineHost.exe run <module.dll> <settings-file> <job-file>...\n       JobEngineHost.exe configure <module.dll> <settings-file>");
            return 2;
        }

        private static Type ModuleClass(Assembly assembly, Type baseClass, string guid = null)
        {
            return assembly.GetTypes().First(t => baseClass.IsAssignableFrom(t) && !t.IsAbstract
                && t.GetCustomAttribute<ModuleAttribute>() is ModuleAttribute a && (guid == null || a.Guid == guid));
        }

        private static List<KeyValuePair<string, string>> Lines(string file)
        {
            return File.ReadAllLines(file).Where(l => l.Contains("=") && !l.StartsWith("#"))
                .Select(l => new KeyValuePair<string, string>(l.Substring(0, l.IndexOf('=')).Trim(), l.Substring(l.IndexOf('=') + 1).Trim())).ToList();
        }

        private static JobModuleConfiguration Configuration(string settingsFile)
        {
            return NativeHost.NewModuleConfiguration(Lines(settingsFile).ToDictionary(l => l.Key, l => l.Value));
        }

        private static int Run(Assembly assembly, string settingsFile, IEnumerable<string> jobFiles)
        {
            var type = ModuleClass(assembly, typeof(JobModule));
            var attribute = type.GetCustomAttribute<ModuleAttribute>();
            var module = (JobModule)Activator.CreateInstance(type, new JobModuleInitData(new JobEngine(), new ModuleLicense(), attribute.Type, attribute.Name));
            if (!module.IsLicensed())
            {
                Console.Error.WriteLine("The module " + attribute.Name + " is not licensed: no jobs run.");
                return 1;
            }

            var context = NativeHost.NewJobContext();
            var jobs = new List<Job>();
            foreach (var jobFile in jobFiles)
            {
                var lines = Lines(jobFile);
                var dataFile = lines.Where(l => l.Key == "@data").Select(l => Path.Combine(Path.GetDirectoryName(Path.GetFullPath(jobFile)), l.Value)).FirstOrDefault();
                var job = NativeHost.NewJob(Path.GetFileNameWithoutExtension(jobFile), dataFile == null ? null : File.ReadAllBytes(dataFile));
                foreach (var line in lines.Where(l => l.Key != "@data"))
                    job.AddJobInfo(line.Key, line.Value, false, false);
                context.AddJobW(job);
                jobs.Add(job);
            }

            var exitCode = 0;
            try
            {
                module.OnJobsReceived(Configuration(settingsFile), context);
            }
            catch (Exception e)
            {
                Console.WriteLine("The module threw: " + e);
                exitCode = 1;
            }
            module.OnStopProcessing();
            module.Dispose();

            foreach (var job in jobs)
            {
                var state = NativeHost.StateOf(job);
                Console.WriteLine(state.Id + ": " + (state.Outcome ?? "open") + (state.Reason == null ? "" : ": " + state.Reason.Split('\n')[0].Trim()));
                foreach (var info in state.Infos)
                    Console.WriteLine("    " + info.Key + "=" + string.Join(" | ", info.Value.Select(v => v as string ?? "(data)")));
            }
            Console.WriteLine("Engine log:");
            foreach (var line in EngineLog.Lines)
                Console.WriteLine("    [" + line.Key + "] " + line.Value);
            return exitCode;
        }

        private static int Configure(Assembly assembly, string settingsFile)
        {
            var moduleType = ModuleClass(assembly, typeof(JobModule));
            var guid = moduleType.GetCustomAttribute<ModuleAttribute>().Guid;
            var ui = (JobModuleUI)Activator.CreateInstance(ModuleClass(assembly, typeof(JobModuleUI), guid), new JobModuleUIInitData());
            var configuration = Configuration(settingsFile);
            var pages = ui.CreatePages(configuration);

            var form = new Form { Text = moduleType.GetCustomAttribute<ModuleAttribute>().Name, Icon = ui.GetIcon(), Width = 700, Height = 600 };
            var tabs = new TabControl { Dock = DockStyle.Fill };
            foreach (var page in pages)
            {
                var tab = new TabPage(string.IsNullOrEmpty(page.Text) ? form.Text : page.Text);
                page.Dock = DockStyle.Fill;
                tab.Controls.Add(page);
                tabs.TabPages.Add(tab);
            }
            var ok = new Button { Text = "OK", DialogResult = DialogResult.None };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 40 };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            form.Controls.Add(tabs);
            form.Controls.Add(buttons);
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            ok.Click += (sender, e) =>
            {
                if (!ui.ValidateChanges(configuration))
                    return;
                ui.ApplyChanges(configuration);
                File.WriteAllLines(settingsFile, NativeHost.ValuesOf(configuration).Select(p => p.Key + "=" + p.Value));
                Console.WriteLine("Settings saved to " + settingsFile);
                form.DialogResult = DialogResult.OK;
            };
            form.ShowDialog();
            return form.DialogResult == DialogResult.OK ? 0 : 1;
        }
    }
}
