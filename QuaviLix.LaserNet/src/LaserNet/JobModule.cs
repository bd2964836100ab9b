/*
 * Defines the managed side of a job-processing module. JobModule is an abstract base whose virtual
 * hooks take configurations, jobs and job contexts; unless overridden, they do nothing or return
 * true, false, -1, null or an empty string. Each module keeps the JobModuleInitData it was built
 * with, and GetJobEngine and GetLicense return the engine and license from it. ModuleLicense owns
 * a native license pointer and releases it on Dispose or finalization. The remaining classes are
 * plain field holders for job info, aliases, queue counts and raw job data.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
namespace QuaviLix.LaserNet
{
	/// <summary>
	/// Owns one native license pointer. The explicit Dispose path and the finalizer both end in
	/// ReleaseNative, so the pointer is handed back whether or not Dispose is called.
	/// </summary>
	public class ModuleLicense: IDisposable
	{
		~ModuleLicense()
		{
			Dispose(false);
		}
		/// <summary>
		/// SuppressFinalize after cleanup keeps the finalizer from running ReleaseNative a second
		/// time, though that run would find a null pointer anyway.
		/// </summary>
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
			// The field is copied to a local and nulled at the end, so a second call sees null and
			// skips both native calls.
			global::License* native = moduleLicense;
			if (native != null)
			{
				// Module1.bdo receives the pointer before Module1.delete does, and delete gets 200
				// as its size argument.
				Module1.bdo(native);
				Module1.delete((void*)native, 200ul);
			}
			moduleLicense = null;
		}
		private unsafe global::License* moduleLicense;
	}
}
namespace QuaviLix.LaserNet
{
	public class JobModuleInitData
	{
		/// <summary>
		/// Fields are stored before the check, but no object is returned when the name is null or
		/// empty. For example, moduleTypeName "" with moduleType 3 throws with the message "A
		/// ModuleType name is required (3)".
		/// </summary>
		internal JobModuleInitData(JobEngine jobEngine, ModuleLicense moduleLicense, System.ValueType moduleType, String moduleTypeName) {
			this.jobEngine = jobEngine;
			this.moduleLicense = moduleLicense;
			this.moduleType = moduleType;
			this.moduleTypeName = moduleTypeName;
			if (String.IsNullOrEmpty(moduleTypeName))
			{
				throw new System.Exception(String.Format("A ModuleType name is required ({0})", moduleType));
			}
		}
		internal JobEngine jobEngine;
		internal ModuleLicense moduleLicense;
		internal System.ValueType moduleType;
		internal String moduleTypeName;
	}
}
namespace QuaviLix.LaserNet
{
	public class JobInfoAlias
	{
		public String jobInfo;
		public String alias;
		public JobInfoType datatype;
		public int fk_jobinfoprofile;
	}
}
namespace QuaviLix.LaserNet
{
	public class JobQueue
	{
		public String moduleName;
		public String formType;
		public int count;
	}
}
namespace QuaviLix.LaserNet
{
	public class JobInfo
	{
		public String key;
		public String value;
		public JobInfoType datatype;
		public String regionalprofile;
	}
}
namespace QuaviLix.LaserNet
{
	public class JobData
	{
		public byte[] data;
		public String extension;
	}
}
namespace QuaviLix.LaserNet
{
	public abstract class JobModule: IDisposable
	{
		/// <summary>
		/// Set once by the constructor and read by GetLicense and GetJobEngine. A null initData
		/// makes both of them throw NullReferenceException.
		/// </summary>
		private JobModuleInitData initData;
		
		public JobModule(JobModuleInitData initData) {
			this.initData = initData;
		}
		/// <summary>
		/// The finalizer calls the virtual Dispose(false). Both cleanup methods in this class are
		/// empty, so a subclass that holds resources has to override Dispose(bool) to release them.
		/// </summary>
		~JobModule()
		{
			Dispose(false);
		}
		/// <summary>
		/// Values are explicit, so each member keeps its number if the members are reordered.
		/// </summary>
		public enum EventType {
			System = 0,
			Debug = 1,
			Error = 2,
			Job = 3,
			JobInfo = 4,
			Session = 5,
			LnMdlEvtInfo = 6,
			LnMdlEvtWarning = 7,
			LnMdlEvtError = 8,
		};
		/// <summary>
		/// Writes a line with its event type into the engine's log.
		/// </summary>
		public static void LogEvent(EventType eventType, String text) { Module1.LogEvent(eventType, text); }
		public ModuleLicense GetLicense() { return initData.moduleLicense; }
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool IsLicensed() { return true; }
		public virtual String AnswerMyQuestion(String moduleName, String question) { return ""; }
		
		/// <summary>
		/// QueuePopulate and the data-access hooks below it do nothing or return -1, false or null
		/// until a subclass overrides them. A module without overrides yields those values instead
		/// of an error.
		/// </summary>
		public virtual unsafe void QueuePopulate(ArchiveQueue* archiveQueue) {}
		public virtual int JobInfoProfileInsert(ConfigurationObject jobInfoProfile) { return -1; }
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool JobInsert(ConfigurationObject computer, JobModuleConfiguration module, Job job, System.Collections.Generic.List<JobInfoAlias> jobinfos) { return false; }
		public virtual System.Collections.Generic.List<JobQueue> JobQueuesSelect(ConfigurationObject computer) { return null; }
		public virtual int JobsCountSelect(ConfigurationObject computer, String moduleID, String submoduleName, String formType, String keyword, [MarshalAs(UnmanagedType.U1)] bool exactMatch) { return -1; }
		public virtual System.Collections.Generic.List<System.Collections.Generic.List<JobInfo>> JobsSelect(String moduleID, String submoduleName, String formType, String keyword, [MarshalAs(UnmanagedType.U1)] bool exactMatch, int pageSize, int page) { return null; }
		public virtual JobData JobGet(ConfigurationObject computer, String jobID) { return null; }
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool JobDelete(ConfigurationObject computer, String jobID) { return false; }
		
		/// <summary>
		/// By default, every job in the context is failed with the generic reason text from
		/// JobContext.FailJob. The loop bound GetCount() is re-read on each pass.
		/// </summary>
		public virtual void OnJobsReceived(JobModuleConfiguration moduleConfiguration, JobContext jobs) {
			for (int i = 0; i < jobs.GetCount(); ++i)
			{
				Job job = jobs.GetJob(i);
				jobs.FailJob(moduleConfiguration, job);
			}
		}
		public virtual void OnStartProcessing() {}
		/// <summary>
		/// Input-processing start and stop each have two forms: one taking the configuration, which
		/// returns false by default, and a parameterless one that does nothing. A subclass may
		/// override either or both.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool OnStartInputProcessing(JobModuleConfiguration config) { return false; }
		public virtual void OnStartInputProcessing() {}
		public virtual void OnStopProcessing() {}
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool OnStopInputProcessing(JobModuleConfiguration config) { return false; }
		public virtual void OnStopInputProcessing() {}
		public virtual void OnPause(Job job) {}
		/// <summary>
		/// Builds a new profile on every call, so a caller can change the result without affecting
		/// later calls. The Guid is a fixed literal, so every profile from here carries the same
		/// identifier. Number settings ask for 0 decimals and no grouping; currency settings ask
		/// for 4 decimals with an empty currency symbol.
		/// </summary>
		public static RegionalProfile CreateInhouseRegionalProfile() {
			RegionalProfile ret = new RegionalProfile();
			ret.Guid = "4C20F090-21A4-423d-AB25-E6E4B0664887";
			ret.IsInhouse = true;
			ret.IsDefault = false;
			ret.UseInOCRDesigner = true;
			ret.Name = "Lasernet In-house Profile";
			ret.Description = "";
			RegionalNumber number = new RegionalNumber();
			number.DecimalSymbol = ".";
			number.DigitGroupingSymbol = "";
			number.DigitGrouping = DigitGroupingFormat.noneGrouping;
			number.NegativeFormat = NegativeNumberFormat.negativeBefore;
			number.NegativeSignSymbol = "-";
			number.DisplayLeadingZeros = true;
			number.RoundingFormat = RoundingFormat.roundingRound;
			number.NumberOfDecimals = 0;
			ret.Number = number;
			RegionalCurrency currency = new RegionalCurrency();
			currency.CurrencySymbol = "";
			currency.DecimalSymbol = ".";
			currency.DigitGroupingSymbol = "";
			currency.DigitGrouping = DigitGroupingFormat.noneGrouping;
			currency.NegativeFormat = NegativeCurrencyFormat.monetarySignCurrency;
			currency.PositiveFormat = PositiveCurrencyFormat.monetaryCurrency;
			currency.NegativeSignSymbol = "-";
			currency.DisplayLeadingZeros = true;
			currency.RoundingFormat = RoundingFormat.roundingRound;
			currency.NumberOfDecimals = 4;
			ret.Currency = currency;
			RegionalDate date = new RegionalDate();
			// The yyyyMMdd pattern has no separators: four-digit year, then two-digit month and
			// day.
			date.ShortFormat = "yyyyMMdd";
			date.UseShortFormat = true;
			ret.Date = date;
			// Time is left at its defaults, with null strings and false flags.
			RegionalTime time = new RegionalTime();
			ret.Time = time;
			return ret;
		}
		
		public JobEngine GetJobEngine() { return initData.jobEngine; }
		public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
		/// <summary>
		/// Both branches reach empty methods here, so disposing a JobModule releases nothing on its
		/// own.
		/// </summary>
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
		}
		private void ReleaseNative()
		{
		}
	}
}
