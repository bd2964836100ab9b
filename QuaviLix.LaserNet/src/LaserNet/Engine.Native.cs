/*
 * Each partial class gets a ReleaseNative method that hands its native pointer to Module1.Release
 * and then sets that pointer field to null.
 */
namespace QuaviLix.LaserNet
{
	public partial class JobEngineConfiguration
	{
		/// <summary>
		/// Nulling the field afterwards means the wrapper no longer holds the pointer it gave up.
		/// </summary>
		private unsafe void ReleaseNative() { Module1.Release(jobEngineConfiguration); jobEngineConfiguration = null; }
	}
	public partial class JobEngine
	{
		private unsafe void ReleaseNative() { Module1.Release(jobEngine); jobEngine = null; }
	}
	public partial class NumberSettings
	{
		private unsafe void ReleaseNative() { Module1.Release(nativeSettings); nativeSettings = null; }
	}
	public partial class NumberParser
	{
		private unsafe void ReleaseNative() { Module1.Release(nativeParser); nativeParser = null; }
	}
	public partial class CurrencySettings
	{
		private unsafe void ReleaseNative() { Module1.Release(nativeSettings); nativeSettings = null; }
	}
	public partial class CurrencyParser
	{
		private unsafe void ReleaseNative() { Module1.Release(nativeParser); nativeParser = null; }
	}
}
