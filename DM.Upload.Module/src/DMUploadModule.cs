/*
 * Runs an output step that uploads documents, and supplies its settings UI. For each received job,
 * the engine class deserialises the server settings again and fills job info into the base URL,
 * username and password. It then takes a server context from a pool for that configuration, builds
 * an orchestrator with the document settings and hands it the job. Stopping shuts the pool down.
 * The UI class creates its settings control in CreatePages, and validation and apply need that
 * call to have run first.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DM.API;
using DM.Upload.Module.Configuration;
using DM.Upload.Module.Logic;
using DM.Upload.Module.UI;
using QuaviLix.LaserNet;
using log4net;

namespace DM.Upload.Module
{
	[global::QuaviLix.LaserNet.Module(ModuleMetadata.ModuleName, JobModuleType.OutputMapping, ModuleMetadata.Guid)]
	public class DMUploadModule : JobModule
	{
		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// One pool per module instance, shared by every job in every OnJobsReceived call until
		/// OnStopProcessing shuts it down.
		/// </summary>
		private readonly IServerContextPool _serverContextPool = new ServerContextPool();
		/// <summary>
		/// A per-instance random id, used only to tell engine instances apart in log lines.
		/// </summary>
		private readonly string _id = Guid.NewGuid().ToString();

		public DMUploadModule(JobModuleInitData initData) : base(initData)
		{
		}

		public override bool IsLicensed()
		{
			return true;
		}

		public override void OnJobsReceived(JobModuleConfiguration moduleConfiguration, JobContext jobs)
		{
			Log.Info($"Received {jobs.GetCount()} jobs in engine instance: {_id}");
			for (int loop = 0; loop < jobs.GetCount(); loop++)
			{
				// Deserialised inside the loop because the substitution below overwrites these
				// fields. Reusing one object would carry the first job's substituted values into
				// later jobs.
				ServerConfiguration serverConfiguration = ServerSettingsSerialiser.Deserialise(moduleConfiguration);
				Job job = jobs.GetJob(loop);
				serverConfiguration.BaseUrl = job.SubstituteJobInfosText(serverConfiguration.BaseUrl);
				serverConfiguration.Username = job.SubstituteJobInfosText(serverConfiguration.Username);
				serverConfiguration.Password = job.SubstituteJobInfosText(serverConfiguration.Password);
				Log.DebugFormat("Getting session pool for: {0} (Hash: {1})", serverConfiguration, serverConfiguration.GetHashCode());
				IServerContext serverContext = _serverContextPool.Get(serverConfiguration);
				DocumentConfiguration documentConfiguration = DocumentSettingsSerialiser.Deserialise(moduleConfiguration);
				Log.DebugFormat("Got document configuration: {0}", documentConfiguration);

				// The orchestrator is built with the whole job batch, while Handle below receives
				// only the current job.
				IOrchestrator orchestrator = serverContext.Build(jobs, documentConfiguration);
				orchestrator.Handle(moduleConfiguration, job);
			}
		}

		public override void OnStopProcessing()
		{
			Log.Info("Stopping processing in engine instance: " + _id);
			// The pool is shut down before the base class finishes stopping.
			_serverContextPool.Shutdown();
			base.OnStopProcessing();
		}

		protected override void Dispose(bool disposing)
		{
			Log.Info("Disposing engine instance: " + _id);
			base.Dispose(disposing);
		}
	}

	[global::QuaviLix.LaserNet.Module(ModuleMetadata.ModuleName, JobModuleType.OutputMapping, ModuleMetadata.Guid)]
	public class DMUploadModuleUI : JobModuleUI
	{
		ModuleConfigurationControl _moduleConfigurationControl = null;
		List<PropertyBase> _properties = null;

		public DMUploadModuleUI(JobModuleUIInitData initData) : base(initData)
		{
		}

		public override bool ValidateChanges(ConfigurationObject moduleConfiguration)
		{
			// The control is null until CreatePages has run, so calling this earlier throws a
			// NullReferenceException.
			return _moduleConfigurationControl.ValidateChanges();
		}

		public override void ApplyChanges(ConfigurationObject moduleConfiguration)
		{
			_moduleConfigurationControl.ApplyChanges(moduleConfiguration);
		}

		public override bool CanActAsEngine()
		{
			return true;
		}

		public override bool CanActAsOutput()
		{
			return true;
		}

		public override System.Windows.Forms.UserControl[] CreatePages(ConfigurationObject moduleConfiguration)
		{
			ServerConfiguration serverConfiguration = ServerSettingsSerialiser.Deserialise(moduleConfiguration);
			DocumentConfiguration documentConfiguration = DocumentSettingsSerialiser.Deserialise(moduleConfiguration);
			// Each call replaces the control that ValidateChanges and ApplyChanges use.
			_moduleConfigurationControl = new ModuleConfigurationControl(serverConfiguration, documentConfiguration);
			return new System.Windows.Forms.UserControl[] { _moduleConfigurationControl };
		}

		public override System.Drawing.Icon GetIcon()
		{
			using (System.IO.Stream stream = GetType().Assembly.GetManifestResourceStream("DM.Upload.Module.Resources.AF-Upload.ico"))
			{
				// Returns no icon, not an exception, when the embedded resource is absent.
				if (stream == null)
					return null;
				return new System.Drawing.Icon(stream);
			}
		}

		public override bool isPauseable()
		{
			return true;
		}

		public override int isSchedulable()
		{
			return 4;
		}
	}
}
