/*
 * Managed wrappers that each hold one native pointer and release it through the dispose pattern.
 * Dispose() and each finalizer call the virtual Dispose(bool). The disposing branch goes through
 * DisposeManaged and the finalizer branch goes straight to ReleaseNative, so both reach the same
 * cleanup. Settings, ConfigurationObject and JobModuleConfiguration form a chain in which each
 * override cleans its own level and then calls base.Dispose in a finally block, unwinding from the
 * most derived class down to Settings. JobContext forwards its calls to Module1 with its native
 * pointer and keeps Job wrappers alive across calls that use their native pointers.
 */
using System;
using System.Runtime.InteropServices;
namespace QuaviLix.LaserNet
{
	public class SettingsDocument: IDisposable
	{
		~SettingsDocument()
		{
			Dispose(false);
		}
		public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) 
		{
			if (disposing) 
			{
				DisposeManaged();
			}
			else 
			{
				ReleaseNative();
			}
		}
		private void DisposeManaged()
		{
			ReleaseNative();
		}
		private unsafe void ReleaseNative()
		{
			// The field is read into a local and cleared afterwards, so a repeated Dispose, or a
			// finalizer after Dispose, sees null and skips both native calls.
			global::SettingsDocument* native = settingsDocument;
			if (native != null)
			{
				// SettingsDocumentDestroy receives the pointer before Module1.delete does, and
				// delete gets 8 as its size argument.
				Module1.SettingsDocumentDestroy(native);
				Module1.delete(native, 8ul);
			}
			settingsDocument = null;
		}
		internal unsafe global::SettingsDocument* settingsDocument;
	}
}
namespace QuaviLix.LaserNet
{
	public class SettingsList: IDisposable
	{
		~SettingsList()
		{
			Dispose(false);
		}
		public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) 
		{
			if (disposing) 
			{
				DisposeManaged();
			}
			else 
			{
				ReleaseNative();
			}
		}
		private void DisposeManaged()
		{
			ReleaseNative();
		}
		private unsafe void ReleaseNative()
		{
			// Same release sequence as SettingsDocument: destroy, delete with size 8, then null
			// the field.
			global::SettingsList* native = settingsList;
			if (native != null)
			{
				Module1.SettingsListDestroy(native);
				Module1.delete(native, 8ul);
			}
			settingsList = null;
		}
		internal unsafe global::SettingsList* settingsList;
	}
}
namespace QuaviLix.LaserNet
{
	public class SettingsMap: IDisposable
	{
		~SettingsMap()
		{
			Dispose(false);
		}
		public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) 
		{
			if (disposing) 
			{
				DisposeManaged();
			}
			else 
			{
				ReleaseNative();
			}
		}
		private void DisposeManaged()
		{
			ReleaseNative();
		}
		private unsafe void ReleaseNative()
		{
			// Same sequence again for the map: SettingsMapDestroy, delete with size 8, then clear
			// the field.
			global::SettingsMap* native = settingsMap;
			if (native != null)
			{
				Module1.SettingsMapDestroy(native);
				Module1.delete(native, 8ul);
			}
			settingsMap = null;
		}
		internal unsafe global::SettingsMap* settingsMap;
	}
}
namespace QuaviLix.LaserNet
{
	public partial class Settings: IDisposable
	{
		/// <summary>
		/// The finalizer calls the virtual Dispose(false), so on a ConfigurationObject or
		/// JobModuleConfiguration the most derived override runs first.
		/// </summary>
		~Settings()
		{
			Dispose(false);
		}
		public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) 
		{
			if (disposing) 
			{
				DisposeManaged();
			}
			else
			{
				ReleaseNative();
			}
		}
		private void DisposeManaged()
		{
			ReleaseNative();
		}
		internal unsafe global::Settings* settings;
	}
}
namespace QuaviLix.LaserNet
{
	public partial class ConfigurationObject: Settings
	{
		/// <summary>
		/// This level releases first, then base.Dispose in finally runs Settings cleanup even if
		/// this level throws.
		/// </summary>
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) 
		{
			if (disposing) 
			{
				try
				{
					DisposeManaged();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else 
			{
				try
				{
					ReleaseNative();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
		private void DisposeManaged()
		{
			ReleaseNative();
		}
		/// <summary>
		/// Holds this level's native object. JobModuleConfiguration and JobInfoProfileConfiguration
		/// declare their own configObject with new, so theirs is a separate field from this one.
		/// </summary>
		internal unsafe global::ConfigurationObject* configObject;
	}
}
namespace QuaviLix.LaserNet
{
	public partial class JobModuleConfiguration: ConfigurationObject
	{
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool IsActive() { return Module1.JobModuleConfigurationIsActive(configObject); }
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool IsSchedulingEnabled() { return Module1.JobModuleConfigurationIsSchedulingEnabled(configObject); }
		/// <summary>
		/// Example: disposing a JobModuleConfiguration runs this level's release, then
		/// ConfigurationObject's, then Settings', each step reached through a finally block.
		/// </summary>
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) 
		{
			if (disposing) 
			{
				try
				{
					DisposeManaged();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else 
			{
				try
				{
					ReleaseNative();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
		private void DisposeManaged()
		{
			ReleaseNative();
		}
		internal new unsafe global::JobModuleConfiguration* configObject;
	}
}
namespace QuaviLix.LaserNet
{
	public partial class JobEngineConfiguration: IDisposable
	{
		~JobEngineConfiguration()
		{
			Dispose(false);
		}
		public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) 
		{
			if (disposing) 
			{
				DisposeManaged();
			}
			else
			{
				ReleaseNative();
			}
		}
		private void DisposeManaged()
		{
			ReleaseNative();
		}
		internal unsafe global::JobEngineConfiguration* jobEngineConfiguration;
	}
}
namespace QuaviLix.LaserNet
{
	public partial class JobEngine: IDisposable
	{
		/// <summary>
		/// This finalizer runs only when Dispose was not called, because Dispose suppresses
		/// finalization after cleanup.
		/// </summary>
		~JobEngine()
		{
			Dispose(false);
		}
		public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) 
		{
			if (disposing) 
			{
				DisposeManaged();
			}
			else
			{
				ReleaseNative();
			}
		}
		private void DisposeManaged()
		{
			ReleaseNative();
		}
		internal unsafe global::JobEngine* jobEngine;
	}
}
namespace QuaviLix.LaserNet
{
	public partial class Job: IDisposable
	{
		~Job()
		{
			Dispose(false);
		}
		public void AddJobInfo(String tagName, byte[] tagValue, [MarshalAs(UnmanagedType.U1)] bool replace, [MarshalAs(UnmanagedType.U1)] bool writeToLog) {
			// writeToLog true gives flags 12 and false gives 8. The shorter overloads pass 12, and
			// replace is true when not given, so AddJobInfo(name, value) equals AddJobInfo(name,
			// value, true, true).
			int flags = writeToLog ? 12 : 8;
			AddJobInfo(tagName, tagValue, replace, flags);
		}
		public void AddJobInfo(String tagName, byte[] tagValue, [MarshalAs(UnmanagedType.U1)] bool replace) {
			AddJobInfo(tagName, tagValue, replace, 12);
		}
		public void AddJobInfo(String tagName, byte[] tagValue) {
			AddJobInfo(tagName, tagValue, true, 12);
		}
		public void AddJobInfo(String tagName, String tagValue, [MarshalAs(UnmanagedType.U1)] bool replace, [MarshalAs(UnmanagedType.U1)] bool writeToLog) {
			int flags = writeToLog ? 12 : 8;
			AddJobInfo(tagName, tagValue, replace, flags);
		}
		public void AddJobInfo(String tagName, String tagValue, [MarshalAs(UnmanagedType.U1)] bool replace) {
			AddJobInfo(tagName, tagValue, replace, 12);
		}
		public void AddJobInfo(String tagName, String tagValue) {
			AddJobInfo(tagName, tagValue, true, 12);
		}
		/// <summary>
		/// The Clean overloads map their arguments to flags the same way as AddJobInfo: 12 with
		/// logging or by default, 8 without, and replace defaults to true.
		/// </summary>
		public void AddJobInfoClean(String tagName, byte[] tagValue, [MarshalAs(UnmanagedType.U1)] bool replace, [MarshalAs(UnmanagedType.U1)] bool writeToLog) {
			int flags = writeToLog ? 12 : 8;
			AddJobInfoClean(tagName, tagValue, replace, flags);
		}
		public void AddJobInfoClean(String tagName, byte[] tagValue, [MarshalAs(UnmanagedType.U1)] bool replace) {
			AddJobInfoClean(tagName, tagValue, replace, 12);
		}
		public void AddJobInfoClean(String tagName, byte[] tagValue) {
			AddJobInfoClean(tagName, tagValue, true, 12);
		}
		public void AddJobInfoClean(String tagName, String tagValue, [MarshalAs(UnmanagedType.U1)] bool replace, [MarshalAs(UnmanagedType.U1)] bool writeToLog) {
			int flags = writeToLog ? 12 : 8;
			AddJobInfoClean(tagName, tagValue, replace, flags);
		}
		public void AddJobInfoClean(String tagName, String tagValue, [MarshalAs(UnmanagedType.U1)] bool replace) {
			AddJobInfoClean(tagName, tagValue, replace, 12);
		}
		public void AddJobInfoClean(String tagName, String tagValue) {
			AddJobInfoClean(tagName, tagValue, true, 12);
		}
		/// <summary>
		/// The one-argument forms fix the extra argument: -1 for DeleteJobInfo, 0 for GetJobInfo
		/// and GetJobInfoData, and false for Save.
		/// </summary>
		public void DeleteJobInfo(String name) {
			DeleteJobInfo(name, -1);
		}
		public String GetJobInfo(String tagName) {
			return GetJobInfo(tagName, 0);
		}
		public byte[] GetJobInfoData(String tagName) {
			return GetJobInfoData(tagName, 0);
		}
		public byte[] Save() {
			return Save(false);
		}
		public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing) 
			{
				DisposeManaged();
			}
			else 
			{
				ReleaseNative();
			}
		}
		private void DisposeManaged()
		{
			ReleaseNative();
		}
		private unsafe void ReleaseNative()
		{
			// Release sequence: JobDestroy, delete with size 8, then null the field so later calls
			// skip both.
			global::Job* native = job;
			if (native != null)
			{
				Module1.JobDestroy(native);
				Module1.delete(native, 8ul);
			}
			job = null;
		}
		internal unsafe global::Job* job;
	}
}
namespace QuaviLix.LaserNet
{
	public partial class JobContext: IDisposable
	{
		~JobContext()
		{
			Dispose(false);
		}
		/// <summary>
		/// Each accessor passes jobContext straight to Module1 without a null check of its own.
		/// </summary>
		public unsafe int GetCount() { return Module1.JobContextGetCount(jobContext); }
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool IsEmpty() { return Module1.JobContextIsEmpty(jobContext); }
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool GetCombiningAddJobInfosFromFirstJob() { return Module1.JobContextGetCombiningAddJobInfosFromFirstJob(jobContext); }
		public unsafe void SetCombiningAddJobInfosFromFirstJob([MarshalAs(UnmanagedType.U1)] bool value) { Module1.JobContextSetCombiningAddJobInfosFromFirstJob(jobContext, value); }
		public unsafe int GetCombiningAddJobInfosSettings() { return Module1.JobContextGetCombiningAddJobInfosSettings(jobContext); }
		public unsafe void SetCombiningAddJobInfosSettings(int value) { Module1.JobContextSetCombiningAddJobInfosSettings(jobContext, value); }
		public unsafe void Clear() { Module1.JobContextClear(jobContext); }
		/// <summary>
		/// GC.KeepAlive keeps the Job wrapper reachable until the native call returns, so its
		/// finalizer cannot release job.job while that call runs.
		/// </summary>
		public unsafe void AddJobW(Job job, [MarshalAs(UnmanagedType.U1)] bool atStart) { 
			Module1.JobContextAddJob(jobContext, job.job, atStart);
			GC.KeepAlive(job);
		}
		/// <summary>
		/// Same as AddJobW(job, false).
		/// </summary>
		public unsafe void AddJobW(Job job) { 
			Module1.JobContextAddJob(jobContext, job.job, false);
			GC.KeepAlive(job);
		}
		public unsafe void ClearTargetList() { 
			Module1.JobContextClearTargetList(jobContext);
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool PassJob(JobModuleConfiguration config, Job job) { 
			try
			{
				return Module1.JobContextPassJob(jobContext, config.configObject, job.job, default(Target.TargetReason));
			}
			finally
			{
				GC.KeepAlive(job);
			}
		}
		public unsafe void CommitJob(JobModuleConfiguration config, Job job) { 
			Module1.JobContextCommitJob(jobContext, config.configObject, job.job);
			GC.KeepAlive(job);
		}
		public void CommitAllJobs(JobModuleConfiguration config) { 
			// The count is read once before the loop, so the loop runs exactly that many times
			// whatever CommitJob does to the context. Each job wrapper is kept alive past its
			// commit.
			int count = GetCount();
			for (int i = 0; i < count; ++i)
			{
				Job job = GetJob(i);
				CommitJob(config, job);
				GC.KeepAlive(job);
			}
		}
		/// <summary>
		/// Supplies a fixed reason text naming this method when the caller gives none.
		/// </summary>
		public void FailJob(JobModuleConfiguration config, Job job) {
			FailJob(config, job, "Not specified in QuaviLix::LaserNet::JobContext::FailJob!");
		}
		/// <summary>
		/// Unlike CommitAllJobs, the bound GetCount() is re-read from the native context on every
		/// pass.
		/// </summary>
		public void FailAllJobs(JobModuleConfiguration config, String reason) { 
			for (int i = 0; i < GetCount(); ++i)
			{
				Job job = GetJob(i);
				FailJob(config, job, reason);
			}
		}
		public void FailAllJobs(JobModuleConfiguration config) {
			FailAllJobs(config, "Not specified in QuaviLix::LaserNet::JobContext::FailAllJobs!");
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool GetRunOnStandardJobData() { return Module1.JobContextGetRunOnStandardJobData(jobContext); }
		public unsafe void SetRunOnStandardJobData([MarshalAs(UnmanagedType.U1)] bool value) { Module1.JobContextSetRunOnStandardJobData(jobContext, value); }
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool GetResultInStandardJobData() { return Module1.JobContextGetResultInStandardJobData(jobContext); }
		public unsafe void SetResultInStandardJobData([MarshalAs(UnmanagedType.U1)] bool value) { Module1.JobContextSetResultInStandardJobData(jobContext, value); }
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool GetResultReplace() { return Module1.JobContextGetResultReplace(jobContext); }
		public unsafe void SetResultReplace([MarshalAs(UnmanagedType.U1)] bool value) { Module1.JobContextSetResultReplace(jobContext, value); }
		public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing) 
			{
				DisposeManaged();
			}
			else 
			{
				ReleaseNative();
			}
		}
		private void DisposeManaged()
		{
			ReleaseNative();
		}
		private unsafe void ReleaseNative()
		{
			// Release sequence: JobContextDestroy, delete with size 8, then null the field.
			global::JobContext* native = jobContext;
			if (native != null)
			{
				Module1.JobContextDestroy(native);
				Module1.delete(native, 8ul);
			}
			jobContext = null;
		}
		/// <summary>
		/// Private, unlike the other pointer fields in this file, so only this class passes it to
		/// Module1.
		/// </summary>
		private unsafe global::JobContext* jobContext;
	}
}
