using System;
using System.Runtime.InteropServices;
namespace QuaviLix.LaserNet
{
	public class JobModuleUIInitData
	{
	}
	public class PropertyBase
	{
	}
	/// <summary>
	/// Base class for a module's configuration pages; every virtual method has a default, so a
	/// subclass overrides only what it supports.
	/// </summary>
	public abstract class JobModuleUI
	{
		private JobModuleUIInitData initData;

		public JobModuleUI(JobModuleUIInitData initData) {
			this.initData = initData;
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool ValidateChanges(ConfigurationObject moduleConfiguration) { return true; }
		public virtual void ApplyChanges(ConfigurationObject moduleConfiguration) {}
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool CanActAsEngine() { return false; }
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool CanActAsOutput() { return false; }
		public virtual System.Windows.Forms.UserControl[] CreatePages(ConfigurationObject moduleConfiguration) { return null; }
		public virtual System.Drawing.Icon GetIcon() { return null; }
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool isPauseable() { return false; }
		public virtual int isSchedulable() { return 0; }
	}
}
