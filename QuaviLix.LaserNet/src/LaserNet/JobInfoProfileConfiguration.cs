/*
 * Disposal for this configuration subclass runs its own native release first, then base
 * ConfigurationObject cleanup in a finally block so it runs even if the first part throws. The
 * configObject field hides the inherited one.
 */
using System.Runtime.InteropServices;
namespace QuaviLix.LaserNet
{
	public partial class JobInfoProfileConfiguration: ConfigurationObject
	{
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
		internal new unsafe global::JobInfoProfileConfiguration* configObject;
	}
}
